// Stand-in for the workstation's image viewer and UI libraries: the types the activity names; nothing calls their members.
using NovelImageInterfaceNS;

namespace NovelImageInterfaceNS
{
    public interface INovelGeneralImageViewController
    {
    }

    public interface INovelGeneralImageController
    {
    }

    public enum eImageChangedEventType
    {
        eImageChangedEventType_ImageUpdated
    }
}

namespace NovelImageViewControllerNS
{
    public interface INovelImageViewControllerEvent
    {
        void OnImageViewChanged(INovelGeneralImageViewController imageViewController, INovelGeneralImageController imageController, eImageChangedEventType imageChangedEventType, object eventData);
    }
}

namespace NovelImageObjectNS
{
    public class NovelInstance
    {
    }
}

namespace NovelUILibNS
{
    public class NovelActivityPanel
    {
    }
}
