/*
 * A research's changing state, read and written through ResearchModel.
 */
namespace zaltanix.idlechoco
{
    public class ResearchDynamicModel
    {
        public string templateId;
        /// <summary>
        /// Saves keep it only above 0, keyed by templateId.
        /// </summary>
        public int level;
    }
}
