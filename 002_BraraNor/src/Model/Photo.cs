/*
 * Holds one photo attached to an observation, issue or incident, identified by entityId together
 * with entityType, with remote URLs and local names for the full-resolution, reduced and thumbnail
 * images. The parameterless constructor leaves every value at its default, while the full
 * constructor fills the owner, URLs and local names from its arguments.
 */
using System.Collections.ObjectModel;
using ObservableModel = System.Collections.ObjectModel.Collection<BraraNor.Model.Project>;
using BraraNor.Services;
using Xamarin.Forms;
using BraraNor.DataProvider.Abstraction;
using BraraNor.ExtensionMethods;

namespace BraraNor.Model
{
    public class Photo : Model
    {
        /// <summary>
        /// Values start at 1, so a Photo built with the parameterless constructor has entityType 0,
        /// which matches no named member until it is set.
        /// </summary>
        public enum PhotoEntityType
        {
            OBSERVATION = 1,
            ISSUE = 2,
            INCIDENT = 3
        }
        
        public int Id { get; set; }
        public string imageFullResLocalPath { get; set; }
        public string imageFullResURL { get; set; }
        public string imageReducedResLocalPath { get; set; }
        public string imageReducedResUrl { get; set; }
        public string imageThumbnailLocalPath { get; set; }
        public string imageThumbnailURL { get; set; }
        public bool corrected { get; set; }
        public string imageEditableLocalPath { get; set; }
        public int entityId { get; set; }

        public PhotoEntityType entityType { get; set; }

        public Photo()
        {
        }

        /// <summary>
        /// Creates a photo for the given entity. The local filename arguments are reduced to their file names.
        /// </summary>
        public Photo(int entityId,
                     PhotoEntityType entityType,
                     bool corrected,
                     string imageFullResURL,
                     string imageThumbnailURL = null,
                     string imageReducedResUrl = null,
                     string imageFullResLocalFilename = null,
                     string imageThumbnailLocalFilename = null,
                     string imageReducedResLocalFilename = null)
        {

            // Id and imageEditableLocalPath are not set here and keep their defaults.
            this.entityId = entityId;
            this.entityType = entityType;

            this.imageFullResURL = imageFullResURL;
            this.imageThumbnailURL = imageThumbnailURL;

            this.corrected = corrected;
            this.imageReducedResUrl = imageReducedResUrl;

            // Each local name goes through ParseFileNameFromPath, so the three local-path
            // properties take whatever that extension returns, not the raw argument.
            imageReducedResLocalPath = imageReducedResLocalFilename.ParseFileNameFromPath();
            imageThumbnailLocalPath = imageThumbnailLocalFilename.ParseFileNameFromPath();
            imageFullResLocalPath = imageFullResLocalFilename.ParseFileNameFromPath();
        }
    }
}
