CREATE TABLE MenuInfo (UId INTEGER PRIMARY KEY, MenuName TEXT, MenuUrl TEXT DEFAULT '', BackId INTEGER DEFAULT 0,
    showType INTEGER DEFAULT 0, proId INTEGER DEFAULT 0, IsAdmin INTEGER DEFAULT 1, Sort INTEGER DEFAULT 0);
CREATE TABLE UserInfo (Uid INTEGER PRIMARY KEY, Ucode TEXT, Upwd TEXT, MemuRight TEXT, UserName TEXT);
CREATE TABLE proInfo (Uid INTEGER PRIMARY KEY, oneId INTEGER);
CREATE TABLE webBase (assembly TEXT, IsAss INTEGER);
CREATE TABLE LogInfo (Uid INTEGER PRIMARY KEY, LogText TEXT, LogType INTEGER, LogIP TEXT, LogTime TEXT);
-- admin / admin; the password is stored as clsCommon.strMd5 gives it.
INSERT INTO UserInfo (Ucode, Upwd, MemuRight, UserName) VALUES ('admin', '21232f297a57a5a743894a0e4a801fc3', '*', 'admin');
INSERT INTO webBase (assembly, IsAss) VALUES ('100001', 1);
