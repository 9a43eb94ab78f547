-- Brings a PrivaTix-Client.db made by ClientEntities.CreateNewModel (tables Client, Device and
-- User up to Certificate) up to what ClientModel maps. It runs on every first connect: tables and
-- the seed row are made only when missing, and SchemaUpdateScriptEngine skips the "duplicate
-- column name" failure of a column that is already there.

ALTER TABLE [User] ADD COLUMN [NotifyHotSwapEvents] bit NULL;
ALTER TABLE [User] ADD COLUMN [LoggingEventViewer] bit NULL;
ALTER TABLE [User] ADD COLUMN [SetupWizardComplete] bit NULL;

CREATE TABLE IF NOT EXISTS [EventLog] (
    [EventLogId] integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    [DateTime] datetime NOT NULL,
    [ProcessId] text NOT NULL,
    [ThreadId] text NOT NULL,
    [Level] text NOT NULL,
    [Source] text NOT NULL,
    [Message] text NOT NULL,
    [StackTrace] text NOT NULL
);

CREATE TABLE IF NOT EXISTS [SystemSetting] (
    [SystemSettingId] integer PRIMARY KEY NOT NULL,
    [LoggingLevel] integer NULL,
    [LastUpdatePromptDateTime] datetime NULL,
    [BandwidthUtilization_Active] int NOT NULL,
    [BandwidthUtilization_Idle] int NOT NULL,
    [IdleTimeout] int NOT NULL,
    [DisableSleep] bit NULL
);

CREATE TABLE IF NOT EXISTS [UserVolume] (
    [UserVolumeId] integer PRIMARY KEY AUTOINCREMENT NOT NULL,
    [UserId] integer NOT NULL,
    [VolumeSerialNumber] text NULL,
    FOREIGN KEY ([UserId]) REFERENCES [User] ([UserId]) ON DELETE CASCADE
);

-- The one settings row: logging at INFO (2), full bandwidth when active and idle, no idle delay.
INSERT OR IGNORE INTO [SystemSetting] ([SystemSettingId], [LoggingLevel], [BandwidthUtilization_Active], [BandwidthUtilization_Idle], [IdleTimeout])
    VALUES (1, 2, 100, 100, 0);
