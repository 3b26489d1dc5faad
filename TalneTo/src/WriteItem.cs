/*
 * Plain value types passed to a write call: WRITEVALUESTRUCT names the target item and its write
 * options, and VALUETOWRITE carries the value together with a timestamp and an OPC DA quality.
 */
using System;
using TordeVel;
using Opc.Da;
using System.Runtime.InteropServices;

namespace TalneTo
{
	#region 写方法用到的结构体

	/// <summary>
	/// 写方法中具体写哪个变量及相关的信息
	/// </summary>
	[ComVisible(false)]
	public struct WRITEVALUESTRUCT
	{
		/// <summary>
		/// Full Item Name
		/// </summary>
		public string szItemName;
		public int nArrayIndex;
		public bool bWithTimestamp;
		public bool bWithQuality;
		public string szConditionFormular;
	}

	

	/// <summary>
	/// 将要写到服务器的值
	/// </summary>
	[ComVisible(false)]
	public struct VALUETOWRITE
	{
		public object Value;
		public System.DateTime Timestamp;
		public Opc.Da.Quality quality;
	}	

	#endregion
}
