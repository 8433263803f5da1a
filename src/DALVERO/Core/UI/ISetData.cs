namespace DALVERO.Core.UI
{
    /// <summary>Takes two typed data values</summary>
    public interface ISetData<DAT1, DAT2>
    {
        void SetData(DAT1 data1_, DAT2 data2_);
    }

    /// <summary>Takes three typed data values</summary>
    public interface ISetData<DAT1, DAT2, DAT3>
    {
        void SetData(DAT1 data1_, DAT2 data2_, DAT3 data3_);
    }

    /// <summary>Takes four typed data values</summary>
    public interface ISetData<DAT1, DAT2, DAT3, DAT4>
    {
        void SetData(DAT1 data1_, DAT2 data2_, DAT3 data3_, DAT4 data4_);
    }

    /// <summary>Takes five typed data values</summary>
    public interface ISetData<DAT1, DAT2, DAT3, DAT4, DAT5>
    {
        void SetData(DAT1 data1_, DAT2 data2_, DAT3 data3_, DAT4 data4_, DAT5 data5_);
    }
}
