/*
 * Serializable value types that describe diagram setups: line, bar and table diagrams each list
 * their items as ITEMPARAM entries, and line and bar diagrams add axis ranges held in AXES.
 */
using System;

namespace TalneTo
{
	#region Diagram Common Primitive

	[Serializable()]
	public struct ITEMPARAM
	{
		//item full name
		public string ItemName;
		public string ItemPath;
	}

	[Serializable()]
	public struct AXES
	{
		public double Y_Min;
		public double Y_Max;
		public double Y2_Min;
		public double Y2_Max;
		public double X_Min;
		public double X_Max;
	} 
	#endregion

	#region wholediagram information

		#region Linear and Bar Diagram

	[Serializable()]
	public struct LINEDIA 
	{
		public ITEMPARAM[] ItemParam;
		public AXES  Axes;
	} 


	[Serializable()]
	public struct BARDIA 
	{
		public ITEMPARAM[] ItemParam;
		/// <summary>
		/// Unlike LINEDIA, which holds a single axis range, a bar diagram keeps an array of axis
		/// ranges.
		/// </summary>
		public AXES[] Axes; 
	}
		

		#endregion

		#region Table Diagram

	[Serializable()]
	public struct TABLEDIA
	{
		public ITEMPARAM[] ItemParam;
	} 
	

		#endregion

	#endregion

}
