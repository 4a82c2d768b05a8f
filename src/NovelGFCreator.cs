/*
 * Builds activity objects by class name for the general creator interface. GFClassList reports the
 * single supported name, and CreateObject constructs the matching whole-body acquisition activity
 * and links its scan exception manager back to it before returning it.
 */
using NovelGeneralCreatorNS;
namespace NovelWholebodyAcqAcitivityNS
{
    public class NovelGFCreator : INovelGeneralCreator
    {
        public string[] GFClassList
        {
            get
            {
                return this.SupportClassNames;
            }
            set
            {

            }
        }

        private string[] SupportClassNames = new string[] { "NovelWholebodyAcqAcitivity" };

        public object CreateObject(string strClassName)
        {
            // Unmatched names, null included, fall through to default and return null.
            object o = null;

            switch (strClassName)
            {
                case "NovelWholebodyAcqAcitivity":
                    NovelWholebodyAcqAcitivity novelWholebodyActivity = new NovelWholebodyAcqAcitivity();
                    // The manager gets its owning activity and concrete type before the object
                    // leaves this method.
                    novelWholebodyActivity.SPECTScanExceptionMgr.GeneralActivity = novelWholebodyActivity;
                    novelWholebodyActivity.SPECTScanExceptionMgr.CurrentActiveType = typeof(NovelWholebodyAcqAcitivity);
                    o = novelWholebodyActivity;
                    break;
                default:
                    break;
            }

            return o;
        }
    }
}
