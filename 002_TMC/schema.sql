-- Tables of the two databases that TMC reads and writes, with the columns that Form1 uses.
-- maindatabase holds the accounting system's reference tables; malocenka receives the import.
CREATE DATABASE maindatabase;
GO
CREATE DATABASE malocenka;
GO
CREATE TABLE maindatabase..SprEdiz (EdizId int, Ediz nvarchar(50));
CREATE TABLE maindatabase..tbSprSchet (idSchetSubSchet int, kodSchet int, kodSubSchet int);
CREATE TABLE maindatabase..tbSprAPrizSchet (id1 int, nameAPrizSchet nvarchar(100), idSchetSubSchet int);
GO
CREATE TABLE malocenka..tbGrOper (idGrOper INT IDENTITY PRIMARY KEY, NameGrOper nvarchar(100), idBuh int,
    KodSchetDT int, KodSubSchetDt int, KodSchetKt int, KodSubSchetKt int, IdN int, Priznok nvarchar(20), GrOper int);
CREATE TABLE malocenka..SprMolM (idpredpr int, TABN int, FIO nvarchar(44), PrIznos int, KodSklM int,
    MesInv datetime, NamePredpr nvarchar(100));
CREATE TABLE malocenka..SprTovar (PNT INT IDENTITY PRIMARY KEY, NameT nvarchar(255), Ceno float, EdIzId int,
    NDS int, KodGr int, Art nvarchar(50), IdPrizlog int);
CREATE TABLE malocenka..DocMaloc (idDocM INT IDENTITY PRIMARY KEY, NumDocM int, DateDocM datetime, VidDocM int,
    ItogoM float, SumNDSM float, ItogoIznos float, idGrOperM int, KodSklM int, IdschetsubshetDtM int,
    IdPredprM int, IdPredprMKor int, KodsklMKor int, IdsklM int);
CREATE TABLE malocenka..StringMaloc (CenoM float, KolfM float, DateVV datetime, idIznos int, KolMIzn int, NDSM int,
    DateOI datetime, PNTM int, CenoMOtpusk float, idDocM int, DateM datetime, Idprizlog int, Edizmer nvarchar(50),
    SumNDSM float, Artm nvarchar(50), SumIzn float, DateDocM datetime, NamevidTovM nvarchar(255));
GO
