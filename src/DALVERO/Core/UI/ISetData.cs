namespace DALVERO.Core.UI
{
    /// <summary>Takes two typed data values</summary>
    public interface ISetData<DAT1, DAT2>
    {
    }

    /// <summary>Takes three typed data values</summary>
    public interface ISetData<DAT1, DAT2, DAT3>
    {
    }

    /// <summary>Takes four typed data values</summary>
    public interface ISetData<DAT1, DAT2, DAT3, DAT4>
    {
    }

    /// <summary>Takes five typed data values</summary>
    public interface ISetData<DAT1, DAT2, DAT3, DAT4, DAT5>
    {
    }
}
