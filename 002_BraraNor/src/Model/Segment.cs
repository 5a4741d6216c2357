using System;
using System.Collections.ObjectModel;

using ObservableModel = System.Collections.ObjectModel.Collection<BraraNor.Model.Segment>;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace BraraNor.Model
{
    /**
     * Primitive Type
     * 
     * Defines a location (minimum: 1) within a Project.  Segments cannot exist
     * outside a Project.  A Project must be comprised of at least one Segment.
     */ 
    public class Segment : Model, IComparable
    {

        /// <summary>
        /// JSON names differ from the property names, so renaming them would not change the wire
        /// format.
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }
        public string name { get; set; }
        
        [JsonProperty("projectId")]
        public int projectIdFK { get; set; }        

        public Segment(int id, string name, int projectIdFK)
        {
            Id = id;
            this.name = name;
            this.projectIdFK = projectIdFK;
        }

        public Segment()
        {

        }

        //=====================================================================================
        // Methods 
        //=====================================================================================

        /**
         * Implementation to satisfy the IComparable interface to be able to sort
         * Segment objects based on name field
         */
        public int CompareTo(object obj)
        {
            // Throws if obj is not a Segment or either name is null.
            return this.name.CompareTo((obj as Segment).name);
        }
        public override string ToString() => name;

    }
}
