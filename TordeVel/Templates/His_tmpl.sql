-- Empty Access-format store that DatabaseAccess copies for a history day file, an alarm file or a
-- programme file before it creates its tables there (Measvalues, Alarms, Spuren ...) from its DataSets.
PRAGMA user_version = 1;
