-- Configuration database of a new project (<name>.cdb): the tables and columns that GardeRen's
-- designer writes and the server (SytaLin's ItemsInDatabase) reads, in Jet's column types.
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
-- The rows of interfaces 1-32, COM1-COM8 and Profibus 1-4, which the designer's grids and the WPCI import
-- update in place. An interface row holds what the designer gives a new one (GardeRen's ConfigDesigner
-- CheckIfcParameterInDatabase); a COM port the designer's ISO 1745 defaults (IfcControl: 19200 baud,
-- parity 1, 7 data bits) and one stop bit, stored as 0 as the server and the import count them.
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 32)
INSERT INTO Interfaces SELECT i, 0, 0, 500, 1, '000.000.000.000', 0, 0, '', '' FROM n;
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 8)
INSERT INTO Comports SELECT i, 19200, 1, 7, 0 FROM n;
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 4)
INSERT INTO Profibus SELECT i, 0, 0, 0, '', 0, 0 FROM n;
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
