namespace Flamingo.Render
{
    using System.Collections.Generic;
    using Rhino.Geometry;
    /// <summary>
    /// One entry per instance definition, keyed by its id. Its group index, transform and reference
    /// list start at their defaults.
    /// </summary>
    public class FlamingoInstanceObjectItem
    {
        public readonly System.Guid InstanceDefinitionId;

        public FlamingoInstanceObjectItem(System.Guid id)
        {
            InstanceDefinitionId = id;
            // A value of -1 means no instance group has been assigned yet.
            FlamingoInstaceGroupIndex = -1;
            // Identity means the definition is placed as is until a transform is set.
            Transform = Transform.Identity;
            RhinoInstanceReferenceList = new List<System.Guid>();
        }

        /// <summary>
        /// List of IDs to all the RhinoInstanceObject which refer to 
        /// this instance definition.
        /// </summary>
        public List<System.Guid> RhinoInstanceReferenceList { get; set; }

        /// <summary>
        /// Index of the Flamingo Instance Group which is 
        /// associated with this Instance Definition
        /// </summary>
        public int FlamingoInstaceGroupIndex { get; set; }

        /// <summary>
        /// Transformation used to re-position the instance definition pointed 
        /// to by this item.
        /// </summary>
        public Transform Transform
        {
            get;
            set;
        }

        /// <summary>
        /// Number of decals attached to this instance definition.
        /// </summary>
        public int InstanceRefDecalCount { get; set; }
    }
}
