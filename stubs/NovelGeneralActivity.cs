// Stand-in for the workstation's activity framework: the creator interface, the activity base and its data inputers.
using System.Collections.Generic;
using NovelCommonMessageDefineNS;
using NovelUILibNS;

namespace NovelGeneralCreatorNS
{
    public interface INovelGeneralCreator
    {
        string[] GFClassList { get; set; }
        object CreateObject(string strClassName);
    }
}

namespace NovelGeneralActivityNS
{
    public interface INovelActivityDataInputer
    {
        NovelDataSource DataSource { get; }
    }

    /// <summary>
    /// 上一个活动输出的数据
    /// </summary>
    public class NovelActivityDataInputer : INovelActivityDataInputer
    {
        public NovelActivityDataInputer(eDataSourceType eType, object dataBody)
        {
            DataSource = new NovelDataSource { DataType = new NovelDataType { DataSourceType = eType }, DataBody = dataBody };
        }

        public NovelDataSource DataSource { get; private set; }
    }

    public abstract class NovelGeneralActivity
    {
        public string ActivityUID { get; set; }
        public string DisplayName { get; set; }
        public abstract string ActivityName { get; }
        public List<INovelActivityDataInputer> Inputers { get; } = new List<INovelActivityDataInputer>();
        protected NovelActivityPanel _ActivityPanel;

        public virtual int Init()
        {
            return 0;
        }

        public virtual bool ReadActivityParam(string strParamFolderPath)
        {
            return true;
        }

        public virtual bool SaveActivityParam(string strParamFolderPath)
        {
            return true;
        }

        public virtual void OnDataFlowTurnOn(INovelActivityDataInputer inputer)
        {
            Inputers.Add(inputer);
        }
    }
}
