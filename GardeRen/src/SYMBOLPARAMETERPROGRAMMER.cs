namespace GardeRen
{
	/// <summary>
	/// Hält alle Parameter für den Programmer bereit.
	/// </summary>
	public struct SYMBOLPARAMETERPROGRAMMER
	{
		/// <summary>
		/// Being a struct, a copy of this value carries its own field values, so edits to a copy
		/// are not seen by the original until it is assigned back.
		/// </summary>
		public string Name;			// Name
		public short AnalogTracks;	// Anzahl Analoge Eingaben
		public short DigitalTracks;	// Anzahl digitale Eingaben
		/// <summary>
		/// Must name the folder the orders come from; this is a directory path, not a file path, so
		/// Path and FileName are kept separately below.
		/// </summary>
		public string RecDir;		// Verzeichnis am IFIX, von dem aus die Aufträge kommen, zB. C:\Program Files\INTOUCH FIX_ 6.1.0\DBmedien\Bilder\MPE\Recept\InWork
		public string A1Title;		// A1 Title
		public string A2Title;		// A2 Title
		public string A3Title;		// A3 Title
		public string A4Title;		// A4 Title
		public string A1Unit;		// A1 Unit
		public string A2Unit;		// A2 Unit
		public string A3Unit;		// A3 Unit
		public string A4Unit;		// A4 Unit
		/// <summary>
		/// Each Min/Max pair sets the scale of one analog track; Max should stay above Min for a
		/// usable scale.
		/// </summary>
		public float A1Min;			// A1 Minimumskala
		public float A1Max;			// A1 Maximumskala
		public float A2Min;			// A2 Minimumskala
		public float A2Max;			// A2 Maximumskala
		public float A3Min;			// A3 Minimumskala
		public float A3Max;			// A3 Maximumskala
		public float A4Min;			// A4 Minimumskala
		public float A4Max;			// A4 Maximumskala
		/// <summary>
		/// Coupling3 and Coupling4 follow the same 0=Add, 1=Mult rule, each for its own analog
		/// track; the first track has no coupling.
		/// </summary>
		public short Coupling2;		// 0=Add, 1=Mult
		public short Coupling3;
		public short Coupling4;
		/// <summary>
		/// Digital titles left empty mean the track is not in use.
		/// </summary>
		public string D1Title;		// D1..D16 Title, wenn nicht zutreffend = leer
		public string D2Title;		// default titels in der ini
		public string D3Title;
		public string D4Title;
		public string D5Title;
		public string D6Title;
		public string D7Title;
		public string D8Title;
		public string D9Title;
		public string D10Title;
		public string D11Title;
		public string D12Title;
		public string D13Title;
		public string D14Title;
		public string D15Title;
		public string D16Title;
		public string Path;
		public string FileName;
	}
}
