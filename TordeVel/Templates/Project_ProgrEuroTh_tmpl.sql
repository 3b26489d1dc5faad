-- Eurotherm programmer database of a new project (<name>_ProgrEuroTh.cdb): read and written by
-- GardeRen's ConfigDesigner and GALMEVIA's program editor, in Jet's column types.
CREATE TABLE Programmgeber350x (
  Prog_ID LONG NOT NULL PRIMARY KEY, Name TEXT(50), Device TEXT(50), DeviceType BYTE, IfcNo BYTE, DevAddr SHORT,
  Directory TEXT(255), DBFile TEXT(255), OPCPrefix TEXT(255), NoDecs SHORT, Nr_Progs SHORT, Anz_Segm SHORT,
  Anz_Add SHORT, Nr_a_spur SHORT, Nr_d_spur SHORT, ATracks SHORT, DTracks SHORT,
  ATrack1Title TEXT(50), ATrack1Unit TEXT(20), ATrack1Min DOUBLE, ATrack1Max DOUBLE,
  ATrack2Title TEXT(50), ATrack2Unit TEXT(20), ATrack2Min DOUBLE, ATrack2Max DOUBLE, DTrack1Title TEXT(50), Show YESNO,
  Bit1 TEXT(50), Bit2 TEXT(50), Bit3 TEXT(50), Bit4 TEXT(50), Bit5 TEXT(50), Bit6 TEXT(50), Bit7 TEXT(50), Bit8 TEXT(50));
CREATE TABLE ProgAddParameter (
  Programmgeber_nr LONG NOT NULL, Para_Nr SHORT NOT NULL, ItemName TEXT(255), PID LONG,
  PRIMARY KEY (Programmgeber_nr, Para_Nr));
