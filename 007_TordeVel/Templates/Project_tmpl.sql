-- Configuration database of a new project (<name>.cdb): the tables and columns that the designer
-- (009) writes and the server (006 ItemsInDatabase) reads, in Jet's column types.
CREATE TABLE Items (
  PID LONG NOT NULL PRIMARY KEY, Hierachie TEXT(255), Itemname TEXT(255), Interfacenummer BYTE, Adresse SHORT,
  GeraeteFamilie SHORT, GeraeteCodierung SHORT, Einheit TEXT(50), Beschreibung TEXT(255), Accessrights SHORT,
  CanonialType SHORT, Intervall LONG, LowInstrumentRange DOUBLE, HighInstrumentRange DOUBLE, LowScale DOUBLE,
  HighScale DOUBLE, SkalenUrsprung DOUBLE, AutomatischeSkalierung YESNO, Nachkommastellen BYTE, Datenreduktion DOUBLE,
  DeviceParameter1 LONG, DeviceParameter2 LONG, DeviceParameter3 LONG, DeviceParameter4 LONG, DeviceParameter5 LONG,
  BitNr LONG, EngineeringName TEXT(255), FormelAktivieren YESNO, Formel MEMO, PELRAVELFunktionAktivieren YESNO,
  PELRAVELFunktion MEMO, ContactOpenLabel TEXT(50), ContactCloseLabel TEXT(50),
  LimitHiHi DOUBLE, LimitHiHiAktivieren YESNO, AlarmtextHiHi TEXT(255), HiHiAlrBit SHORT,
  LimitHi DOUBLE, LimitHiAktivieren YESNO, AlarmtextHi TEXT(255), HiAlrBit SHORT,
  LimitLo DOUBLE, LimitLoAktivieren YESNO, AlarmtextLo TEXT(255), LoAlrBit SHORT,
  LimitLoLo DOUBLE, LimitLoLoAktivieren YESNO, AlarmtextLoLo TEXT(255), LoLoAlrBit SHORT,
  Defaultwert DOUBLE, Softwarealarme YESNO, Alarmhysterese DOUBLE, FreigabeKanal TEXT(255), FreigabeBedingung TEXT(255),
  Historiengruppe TEXT(50), Deaktiviert YESNO, OpcItem YESNO, InViewerVisible YESNO, ViewerSendType LONG,
  ViewerSendData TEXT(255), Tag TEXT(255), Created TEXT(20), LastModified TEXT(20));
CREATE TABLE Interfaces (
  Nr BYTE NOT NULL PRIMARY KEY, Protokoll BYTE, Schnittstelle BYTE, Timeout SHORT, Retries BYTE, IpAdresse TEXT(50),
  Port LONG, BlockAdresse BYTE, OPCserver TEXT(255), OPCNode TEXT(255));
CREATE TABLE Comports (
  ComPort BYTE NOT NULL PRIMARY KEY, Baudrate LONG, Parity BYTE, Datenbits BYTE, Stopbits BYTE);
CREATE TABLE Profibus (
  Nr BYTE NOT NULL PRIMARY KEY, Speicherformat BYTE, Busformat BYTE, Offset SHORT, Hersteller TEXT(50),
  UseSiemensOPC YESNO, WaitAfterAddItem SHORT);
CREATE TABLE Devices (
  Interfacenummer SHORT NOT NULL, Adresse SHORT NOT NULL, GeraeteFamilie SHORT NOT NULL, GeraeteCodierung SHORT NOT NULL,
  GeraeteBeschreibung TEXT(255), SymbolDatei TEXT(255), PRIMARY KEY (Interfacenummer, Adresse, GeraeteFamilie, GeraeteCodierung));
-- HisGroupForm addresses these columns by position: name, interval, path, ring buffer, depth, enable bit, read-only.
CREATE TABLE HisGroups (
  Historiengruppe TEXT(50) NOT NULL PRIMARY KEY, Speicherintervall LONG, Pfad TEXT(255), Ringspeicherfunktion YESNO,
  Speichertiefe LONG, Freigabebit LONG, ReadOnly YESNO);
CREATE TABLE PID (LastPid LONG NOT NULL PRIMARY KEY);
INSERT INTO PID VALUES (0);
CREATE TABLE VersionInfo (MAJORVER LONG, MINORVER LONG, PATCHLEVEL LONG, VersionString TEXT(20) NOT NULL PRIMARY KEY);
INSERT INTO VersionInfo VALUES (1, 2, 1, '1.2.1');
