/*
 * Builds an open issue update from a local Model.Issue. The id and corrected flag are always
 * copied, other fields only when set, and corrected photos are read from storage and base64
 * encoded. Because of this, constructing one performs storage reads and relies on IPhotoProvider
 * and IStorageService from ServiceLocator and on IStorage from DependencyService.
 */
using System;
using System.Collections.Generic;

namespace BraraNor.ServiceModel
{
    public class OpenIssueUpdate
    {
        public int id { get; set; }
        public bool corrected { get; set; }
        public string actionTakenCode { get; set; }
        public int? correctedByContactID { get; set; }
        public string correctedByCode { get; set; }
        public DateTime? completedDate { get; set; }
        public Attachment[] correctedImages { get; set; }
        public string comments { get; set; }

        public OpenIssueUpdate(BraraNor.Model.Issue issue)
        {
            id = issue.Id;
            corrected = issue.IsCorrected;

            // Null or empty codes leave these fields null instead of sending empty strings.
            if (issue.ActionTakenCode != null && issue.ActionTakenCode.Length > 0)
            {
                this.actionTakenCode = issue.ActionTakenCode;
            }
            if (issue.CorrectedByCode != null && issue.CorrectedByCode.Length > 0)
            {
                this.correctedByCode = issue.CorrectedByCode;
            }
            // The check is on the local id, but the value is read from
            // CorrectedByContact.ServerId, so that contact must be loaded whenever the id has a
            // value.
            if (issue.CorrectedByContactId.HasValue)
            {
                correctedByContactID = issue.CorrectedByContact.ServerId;
            }
            if (issue.ActionCompletedDate != null)
            {
                completedDate = issue.ActionCompletedDate;
            }

            //load corrected images
            List<Attachment> attacmentList = new List<Attachment>();

            // The provider is disposed when the loop ends. Every photo id linked to the issue is
            // loaded, and only photos whose corrected flag equals true are kept.
            using (var photoProvider = BraraNor.Services.ServiceLocator.Current.Get<BraraNor.DataProvider.Abstraction.IPhotoProvider>(true))
            {
                foreach (var photoId in photoProvider.SelectPhotoIdByOpenIssueId(issue.Id))
                {
                    var photo = photoProvider.SelectById(photoId);
                    if (photo.corrected == true)
                    {

                        var localPath = System.IO.Path.Combine(Xamarin.Forms.DependencyService.Get<BraraNor.Interfaces.IStorage>().PhotoDirectoryPath, photo.imageFullResLocalPath);

                        // Bytes are read from the full resolution path, and a photo whose read
                        // returns null is skipped without notice. Every attachment is named
                        // corrected.jpg.
                        var photoBytes = BraraNor.Services.ServiceLocator.Current.Get<BraraNor.Services.Abstraction.IStorageService>(false).GetFromPhotoFolder(photo.imageFullResLocalPath);
                        if (photoBytes != null)
                        {
                            Attachment attachment = new Attachment("corrected.jpg", Convert.ToBase64String(photoBytes));
                            attacmentList.Add(attachment);
                        }
                    }
                }
            }

            // With no corrected images, the array stays null rather than empty.
            if (attacmentList.Count > 0)
            {
                correctedImages = attacmentList.ToArray();
            }

            // comments stays null unless NewComments holds text.
            if (string.IsNullOrEmpty(issue.NewComments) == false)
            {
                comments = issue.NewComments;
            }
        }

    }
}
