-- Programmer database of a new project (<name>_Progr.cdb): the tables of GardeRen's ConfigDesigner and
-- GALMEVIA's program editor, in Jet's column types.
CREATE TABLE Programmgeber (
  Prog_ID LONG NOT NULL PRIMARY KEY, Name TEXT(50), Gruppe TEXT(50), TimeBase TEXT(20), Gradient TEXT(20),
  Directory TEXT(255), DBFile TEXT(255), Device TEXT(50), DeviceType BYTE, IfcNo BYTE, DevAddr SHORT,
  Nr_Progs SHORT, Anz_Segm SHORT, Nr_a_spur SHORT, Nr_d_spur SHORT, Anz_Add SHORT, Show YESNO,
  AccessType SHORT, Username TEXT(50));
CREATE TABLE ProgrammgeberKS108 (
  Prog_ID LONG NOT NULL PRIMARY KEY, Name TEXT(50), IfcNo BYTE, DevAddr SHORT, DeviceType BYTE,
  Directory TEXT(255), DBFile TEXT(255), KS108Directory TEXT(255), ATracks SHORT, DTracks SHORT,
  ATrack1Title TEXT(50), ATrack1Unit TEXT(20), ATrack1Min DOUBLE, ATrack1Max DOUBLE,
  ATrack2Title TEXT(50), ATrack2Unit TEXT(20), ATrack2Min DOUBLE, ATrack2Max DOUBLE, ATrack2TimeCol YESNO,
  ATrack3Title TEXT(50), ATrack3Unit TEXT(20), ATrack3Min DOUBLE, ATrack3Max DOUBLE, ATrack3TimeCol YESNO,
  ATrack4Title TEXT(50), ATrack4Unit TEXT(20), ATrack4Min DOUBLE, ATrack4Max DOUBLE, ATrack4TimeCol YESNO,
  DTrack1Title TEXT(50), DTrack2Title TEXT(50), DTrack3Title TEXT(50), DTrack4Title TEXT(50),
  DTrack5Title TEXT(50), DTrack6Title TEXT(50), DTrack7Title TEXT(50), DTrack8Title TEXT(50),
  DTrack9Title TEXT(50), DTrack10Title TEXT(50), DTrack11Title TEXT(50), DTrack12Title TEXT(50),
  DTrack13Title TEXT(50), DTrack14Title TEXT(50), DTrack15Title TEXT(50), DTrack16Title TEXT(50));
CREATE TABLE ProgSpuren (
  Programmgeber_nr LONG NOT NULL, Spur_Typ TEXT(10) NOT NULL, Spur_Nr BYTE NOT NULL, Name TEXT(50),
  Dev_Address SHORT, Dev_Channel BYTE, MinValue DOUBLE, MaxValue DOUBLE, Time_scale YESNO, Gradient YESNO,
  Sprung YESNO, PRIMARY KEY (Programmgeber_nr, Spur_Typ, Spur_Nr));
CREATE TABLE Programme (
  Programmgeber_nr LONG NOT NULL, Programm_Nr LONG NOT NULL, Spur_Typ TEXT(10) NOT NULL, Spur_Nr BYTE NOT NULL,
  Dev_Block TEXT(50), PRIMARY KEY (Programmgeber_nr, Programm_Nr, Spur_Typ, Spur_Nr));
CREATE TABLE ProgBitText (
  Programmgeber_nr LONG NOT NULL, Spur_Nr LONG NOT NULL, Bit1 TEXT(50), Bit2 TEXT(50), Bit3 TEXT(50),
  Bit4 TEXT(50), Bit5 TEXT(50), Bit6 TEXT(50), Bit7 TEXT(50), Bit8 TEXT(50), PRIMARY KEY (Programmgeber_nr, Spur_Nr));
CREATE TABLE ProgAddParameter (
  Programmgeber_nr LONG NOT NULL, Para_Nr SHORT NOT NULL, ItemName TEXT(255), PID LONG,
  PRIMARY KEY (Programmgeber_nr, Para_Nr));
