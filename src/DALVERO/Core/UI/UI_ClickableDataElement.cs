/*
 * Adapts the untyped SetData(object[]) entry point to typed SetData overloads taking two to five
 * arguments. Each sealed override copies the incoming values into _data, padding with nulls. It
 * then fills a static argument array with the instance followed by the values and invokes a cached
 * FuncRef, whose lambda calls the virtual typed SetData. Subclasses override only the typed
 * method.
 */
namespace DALVERO.Core.UI
{
	/// <summary>Base class for Clickable components that have data, but no type of that data is pre-determined</summary>
	public abstract class UI_ClickableDataElement<DAT1,DAT2> : UI_ClickableDataElement<object[]>, ISetData<DAT1,DAT2>
	{
		#region Static

		/// <summary>
		/// Has one slot for the instance plus one per argument (3 here). It is static, so it is
		/// shared and overwritten by every instance of the same closed generic type.
		/// </summary>
		private static object[] _argArray = new object[3];
		/// <summary>
		/// Built once per closed generic type. The lambda takes the instance first, matching slot 0
		/// of _argArray.
		/// </summary>
		private static FuncRef<UI_ClickableDataElement<DAT1,DAT2>, DAT1, DAT2, int> _setDataFunc = new FuncRef<UI_ClickableDataElement<DAT1,DAT2>, DAT1, DAT2, int>(
			(inst ,arg1, arg2) => { inst.SetData(arg1, arg2); return 0; }
		);

		#endregion

		#region Methods

		/// <summary>
		/// Does nothing here. Subclasses override it to receive the unpacked values.
		/// </summary>
		public virtual void SetData(DAT1 data1_, DAT2 data2_)
		{
			
		}

		public sealed override void SetData(object[] data_)
		{
			// On first use, _data gets the same length as _argArray, here 3, even though only two
			// data values exist.
			if(this._data == null) {
				this._data = new object[_argArray.Length];
			}
			
			// Copies as many values as both arrays allow. For example, data_ = {a} yields _data =
			// {a, null, null}.
			int i = 0;
			for(; i < this._data.Length && i < data_.Length; i++) {
				this._data[i] = data_[i];
			}
			
			for(; i < this._data.Length; i++) {
				this._data[i] = null;
			}
			
			// Slot 0 must hold the instance, because the lambda's first parameter is the target of
			// the typed call.
			_argArray[0] = this;
			
			i = 0;
			// Values shift up by one slot. With data_ = {a, b, c}, only a and b fit, giving {this,
			// a, b}.
			for(; i + 1 < _argArray.Length && i < data_.Length; i++) {
				_argArray[i + 1] = data_[i];
			}
			
			// Slots that data_ did not reach are set to null, so values from an earlier call do
			// not leak into this one.
			for(; i + 1 < this._data.Length; i++) {
				_argArray[i + 1] = null;
			}
			
			_setDataFunc.Invoke(_argArray);
		}
		
		#endregion
	}

	/// <summary>Base class for Clickable components that have data, but no type of that data is pre-determined</summary>
	public abstract class UI_ClickableDataElement<DAT1,DAT2,DAT3> : UI_ClickableDataElement<object[]>, ISetData<DAT1,DAT2,DAT3>
	{
		#region Static

		/// <summary>
		/// Same scheme as the two-argument version, with the instance plus three values.
		/// </summary>
		private static object[] _argArray = new object[4];
		private static FuncRef<UI_ClickableDataElement<DAT1,DAT2,DAT3>, DAT1, DAT2, DAT3, int> _setDataFunc = new FuncRef<UI_ClickableDataElement<DAT1,DAT2,DAT3>, DAT1, DAT2, DAT3, int>(
			(inst ,arg1, arg2, arg3) => { inst.SetData(arg1, arg2, arg3); return 0; }
		);

		#endregion

		#region Methods

		public virtual void SetData(DAT1 data1_, DAT2 data2_, DAT3 data3_)
		{
			
		}

		/// <summary>
		/// Copying and packing work as in the two-argument version, over four slots.
		/// </summary>
		public sealed override void SetData(object[] data_)
		{
			if(this._data == null) {
				this._data = new object[_argArray.Length];
			}
			
			int i = 0;
			for(; i < this._data.Length && i < data_.Length; i++) {
				this._data[i] = data_[i];
			}
			
			for(; i < this._data.Length; i++) {
				this._data[i] = null;
			}
			
			_argArray[0] = this;
			
			i = 0;
			for(; i + 1 < _argArray.Length && i < data_.Length; i++) {
				_argArray[i + 1] = data_[i];
			}
			
			for(; i + 1 < this._data.Length; i++) {
				_argArray[i + 1] = null;
			}
			
			_setDataFunc.Invoke(_argArray);
		}
		
		#endregion
	}

	/// <summary>Base class for Clickable components that have data, but no type of that data is pre-determined</summary>
	public abstract class UI_ClickableDataElement<DAT1,DAT2,DAT3,DAT4> : UI_ClickableDataElement<object[]>, ISetData<DAT1,DAT2,DAT3,DAT4>
	{
		#region Static

		/// <summary>
		/// Same scheme, with five slots: the instance plus four values.
		/// </summary>
		private static object[] _argArray = new object[5];
		private static FuncRef<UI_ClickableDataElement<DAT1,DAT2,DAT3,DAT4>, DAT1, DAT2, DAT3, DAT4, int> _setDataFunc = new FuncRef<UI_ClickableDataElement<DAT1,DAT2,DAT3,DAT4>, DAT1, DAT2, DAT3, DAT4, int>(
			(inst ,arg1, arg2, arg3, arg4) => { inst.SetData(arg1, arg2, arg3, arg4); return 0; }
		);

		#endregion

		#region Methods

		public virtual void SetData(DAT1 data1_, DAT2 data2_, DAT3 data3_, DAT4 data4_)
		{
			
		}

		public sealed override void SetData(object[] data_)
		{
			if(this._data == null) {
				this._data = new object[_argArray.Length];
			}
			
			int i = 0;
			for(; i < this._data.Length && i < data_.Length; i++) {
				this._data[i] = data_[i];
			}
			
			for(; i < this._data.Length; i++) {
				this._data[i] = null;
			}
			
			_argArray[0] = this;
			
			i = 0;
			for(; i + 1 < _argArray.Length && i < data_.Length; i++) {
				_argArray[i + 1] = data_[i];
			}
			
			for(; i + 1 < this._data.Length; i++) {
				_argArray[i + 1] = null;
			}
			
			_setDataFunc.Invoke(_argArray);
		}
		
		#endregion
	}

	/// <summary>Base class for Clickable components that have data, but no type of that data is pre-determined</summary>
	public abstract class UI_ClickableDataElement<DAT1,DAT2,DAT3,DAT4,DAT5> : UI_ClickableDataElement<object[]>, ISetData<DAT1,DAT2,DAT3,DAT4,DAT5>
	{
		#region Static

		/// <summary>
		/// Same scheme, with six slots: the instance plus five values.
		/// </summary>
		private static object[] _argArray = new object[6];
		private static FuncRef<UI_ClickableDataElement<DAT1,DAT2,DAT3,DAT4,DAT5>, DAT1, DAT2, DAT3, DAT4, DAT5, int> _setDataFunc = new FuncRef<UI_ClickableDataElement<DAT1,DAT2,DAT3,DAT4,DAT5>, DAT1, DAT2, DAT3, DAT4, DAT5, int>(
			(inst ,arg1, arg2, arg3, arg4, arg5) => { inst.SetData(arg1, arg2, arg3, arg4, arg5); return 0; }
		);

		#endregion

		#region Methods

		public virtual void SetData(DAT1 data1_, DAT2 data2_, DAT3 data3_, DAT4 data4_, DAT5 data5_)
		{
			
		}

		public sealed override void SetData(object[] data_)
		{
			if(this._data == null) {
				this._data = new object[_argArray.Length];
			}
			
			int i = 0;
			for(; i < this._data.Length && i < data_.Length; i++) {
				this._data[i] = data_[i];
			}
			
			for(; i < this._data.Length; i++) {
				this._data[i] = null;
			}
			
			_argArray[0] = this;
			
			i = 0;
			for(; i + 1 < _argArray.Length && i < data_.Length; i++) {
				_argArray[i + 1] = data_[i];
			}
			
			for(; i + 1 < this._data.Length; i++) {
				_argArray[i + 1] = null;
			}
			
			_setDataFunc.Invoke(_argArray);
		}
		
		#endregion
	}
}
