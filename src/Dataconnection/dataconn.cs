using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using amaster.dataLayer;

namespace amaster.Dataconnection
{
    /// <summary>
    /// The app's SQLite database in its files folder, one table per class of globalVars.
    /// </summary>
    public class dataconn
    {
        static string dbPath => Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "amaster.db3");

        public void createDb()
        {
            // IF NOT EXISTS lets createDb run on every start without touching existing tables or
            // rows.
            vegrehajt("CREATE TABLE IF NOT EXISTS ertesitesek (id INTEGER PRIMARY KEY AUTOINCREMENT, megnevezes TEXT, datum DATETIME, tipus INTEGER, url TEXT, hetfo INTEGER, kedd INTEGER, szerda INTEGER, csutortok INTEGER, pentek INTEGER, szombat INTEGER, vasarnap INTEGER)");
            vegrehajt("CREATE TABLE IF NOT EXISTS config (id INTEGER PRIMARY KEY AUTOINCREMENT, megnevezes TEXT, ertek TEXT)");
            vegrehajt("CREATE TABLE IF NOT EXISTS logok (id INTEGER PRIMARY KEY AUTOINCREMENT, megnevezes TEXT, datum DATETIME, tipus INTEGER, leiras TEXT)");
            vegrehajt("CREATE TABLE IF NOT EXISTS sensorAdatok (id INTEGER PRIMARY KEY AUTOINCREMENT, accX REAL, accY REAL, accZ REAL, hr INTEGER, datum DATETIME)");

            // Az alapértékek csak a hiányzó sorokhoz kerülnek be.
            string[,] alapertekek = { { "MEGVEVE", "w39gm23fk7dLkzhf" }, { "LEZARAS_HASZNALATA", "N" }, { "ERTESITES_ELOTT", "0" }, { "EBREDESFIGYELES", "N" }, { "REAKCIO_HANG_HOSSZ_MP", "10" } };
            // The name is bound twice because ? parameters bind by position: the name and value
            // for the SELECT, then the name again for the NOT EXISTS test.
            for (int i = 0; i < alapertekek.GetLength(0); i++)
                vegrehajt("INSERT INTO config (megnevezes, ertek) SELECT ?, ? WHERE NOT EXISTS (SELECT 1 FROM config WHERE megnevezes = ?)", alapertekek[i, 0], alapertekek[i, 1], alapertekek[i, 0]);
        }

        public List<globalVars.ismetlodoErtesites> fillErtesitesekFromDB()
        {
            // The weekday columns hold what the bool parameters were stored as; Convert.ToBoolean
            // turns any nonzero value into true.
            return lekerdez("SELECT * FROM ertesitesek", r => new globalVars.ismetlodoErtesites
            {
                id = Convert.ToInt32(r["id"]),
                megnevezes = r["megnevezes"].ToString(),
                datum = Convert.ToDateTime(r["datum"]),
                tipus = Convert.ToInt32(r["tipus"]),
                url = r["url"].ToString(),
                hetfo = Convert.ToBoolean(r["hetfo"]),
                kedd = Convert.ToBoolean(r["kedd"]),
                szerda = Convert.ToBoolean(r["szerda"]),
                csutortok = Convert.ToBoolean(r["csutortok"]),
                pentek = Convert.ToBoolean(r["pentek"]),
                szombat = Convert.ToBoolean(r["szombat"]),
                vasarnap = Convert.ToBoolean(r["vasarnap"])
            });
        }

        public List<globalVars.configSor> fillConfigFromDB()
        {
            // With no ORDER BY, row order is not fixed. configErtek takes the first match, and
            // insertWithDelConfigToDB keeps one row per name.
            return lekerdez("SELECT * FROM config", r => new globalVars.configSor { id = Convert.ToInt32(r["id"]), megnevezes = r["megnevezes"].ToString(), ertek = r["ertek"].ToString() });
        }

        public List<globalVars.log> fillLogokFromDB()
        {
            return lekerdez("SELECT * FROM logok ORDER BY datum DESC", r => new globalVars.log { id = Convert.ToInt32(r["id"]), megnevezes = r["megnevezes"].ToString(), datum = Convert.ToDateTime(r["datum"]), tipus = Convert.ToInt32(r["tipus"]), leiras = r["leiras"].ToString() });
        }

        public void deleteSensorAdatokFromDB(DateTime datum)
        {
            // The comparison is strict, so a row stamped exactly at datum is kept.
            vegrehajt("DELETE FROM sensorAdatok WHERE datum < ?", datum);
        }

        public void insertWithDelConfigToDB(globalVars.configSor cfg)
        {
            // Deleting first leaves exactly one row per name, even if duplicates were there
            // before.
            vegrehajt("DELETE FROM config WHERE megnevezes = ?", cfg.megnevezes);
            vegrehajt("INSERT INTO config (megnevezes, ertek) VALUES (?, ?)", cfg.megnevezes, cfg.ertek);
        }

        public void insertLogToDB(globalVars.log log)
        {
            vegrehajt("INSERT INTO logok (megnevezes, datum, tipus, leiras) VALUES (?, ?, ?, ?)", log.megnevezes, log.datum, log.tipus, log.leiras);
        }

        // Az új sor azonosítójával tér vissza.
        public int insertErtesitesToDB(globalVars.ismetlodoErtesites ert)
        {
            vegrehajt("INSERT INTO ertesitesek (megnevezes, datum, tipus, url, hetfo, kedd, szerda, csutortok, pentek, szombat, vasarnap) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", ertesitesErtekek(ert));
            // last_insert_rowid is per connection, and each call opens its own, so the new id is
            // read as MAX(id). With AUTOINCREMENT this is the inserted row unless another insert
            // runs in between.
            return lekerdez("SELECT MAX(id) FROM ertesitesek", r => Convert.ToInt32(r[0]))[0];
        }

        public void updateErtesitesToDB(globalVars.ismetlodoErtesites ert)
        {
            // The id goes last to bind to the twelfth ?, the one in WHERE id = ?.
            vegrehajt("UPDATE ertesitesek SET megnevezes = ?, datum = ?, tipus = ?, url = ?, hetfo = ?, kedd = ?, szerda = ?, csutortok = ?, pentek = ?, szombat = ?, vasarnap = ? WHERE id = ?", ertesitesErtekek(ert).Append(ert.id).ToArray());
        }

        public void deleteErtesitesFromDB(int id)
        {
            vegrehajt("DELETE FROM ertesitesek WHERE id = ?", id);
        }

        object[] ertesitesErtekek(globalVars.ismetlodoErtesites ert)
        {
            // The order must match the column list in both the INSERT and the UPDATE.
            return new object[] { ert.megnevezes, ert.datum, ert.tipus, ert.url, ert.hetfo, ert.kedd, ert.szerda, ert.csutortok, ert.pentek, ert.szombat, ert.vasarnap };
        }

        SqliteCommand parancs(SqliteConnection conn, string sql, object[] ertekek)
        {
            SqliteCommand cmd = new SqliteCommand(sql, conn);
            // Parameters are unnamed, so the i-th value binds to the i-th ? in the SQL.
            foreach (object ertek in ertekek)
                cmd.Parameters.Add(new SqliteParameter { Value = ertek });
            return cmd;
        }

        void vegrehajt(string sql, params object[] ertekek)
        {
            // Every command opens and closes its own connection; nothing is shared between calls.
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + dbPath))
            {
                conn.Open();
                parancs(conn, sql, ertekek).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// All rows are copied into the list before the connection closes, so the result outlives
        /// it.
        /// </summary>
        List<T> lekerdez<T>(string sql, Func<IDataRecord, T> sor, params object[] ertekek)
        {
            List<T> lista = new List<T>();
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + dbPath))
            {
                conn.Open();
                using (IDataReader r = parancs(conn, sql, ertekek).ExecuteReader())
                    while (r.Read())
                        lista.Add(sor(r));
            }
            return lista;
        }
    }
}
