/*
 * Tracks one object by id, with flags for saved, downloaded and upload state.
 */
namespace VelvoNia.Objects
{
    public class SyncItem
    {
        public SyncItem()
        {
        }

        public string ObjectId { get; set; }

        public bool Saved { get; set; }

        public bool Downloaded { get; set; }

        /// <summary>
        /// The upload flags are virtual, so subclasses can override them.
        /// </summary>
        public virtual bool Uploaded { get; set; }
        public virtual bool UploadAgain { get; set; }
        public virtual bool Uploading { get; set; }
    }
}
