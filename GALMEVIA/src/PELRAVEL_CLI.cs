/* Datei: PELRAVEL_CLI.cs */


namespace GALMEVIA
{
	internal	delegate	void	ApplicationSelected(string ApplicationFile);

	internal enum EDITORMODE	{Nothing, Read, Display, Edit, Write, EDITandRead, DISPLAYandRead, DISPLAYandWRITE};

	/// <summary>
	/// EDITORMODE.Nothing is 0, so a default COMMANDLINEPARA has Mode Nothing, Args null and
	/// nNoErrorMessages 0.
	/// </summary>
	internal struct COMMANDLINEPARA
	{
		public string			[]Args;
		public EDITORMODE		Mode;
		public string			Programmer;
		public string			Program;
		public short			Number;
		public string			ErrorFile;
		public int				nNoErrorMessages;
	}
}
