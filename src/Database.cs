using System;
using System.Data.SQLite;

namespace AlleTec.src
{
    /// <summary>
    /// The settings row and the articles programmed into the printer, in the SQLite file that
    /// Program.ConnectionString names. Program.conn is opened once, and the tables are made when
    /// they are missing.
    /// </summary>
    static class Database
    {
        private const string sema =
            "CREATE TABLE IF NOT EXISTS Podesavanja (ID INTEGER PRIMARY KEY, COM TEXT, Brzina INTEGER, \"In\" TEXT, \"Out\" TEXT, Started INTEGER);" +
            "CREATE TABLE IF NOT EXISTS Artikli (ID INTEGER PRIMARY KEY AUTOINCREMENT, PLU INTEGER, Barkod TEXT, Opis TEXT, Cena REAL, PoreskaStopaId INTEGER);";

        /// <summary>
        /// Waits for the database flag as Files waits for its flags, then takes it; every caller
        /// releases it when done.
        /// </summary>
        private static SQLiteCommand NovaKomanda(string sql, params object[] vrednosti)
        {
            while (Program.databaseLocked)
            { }
            Program.databaseLocked = true;

            if (!Program.connOpened)
            {
                Program.conn = new SQLiteConnection(Program.ConnectionString);
                Program.conn.Open();
                Program.connOpened = true;
                new SQLiteCommand(sema, Program.conn).ExecuteNonQuery();
            }

            SQLiteCommand komanda = new SQLiteCommand(sql, Program.conn);
            for (int i = 0; i < vrednosti.Length; ++i)
                komanda.Parameters.AddWithValue("@p" + i, vrednosti[i]);
            return komanda;
        }

        /// <summary>
        /// The PLU of the stored article with this description, tax group index and price, or 0.
        /// </summary>
        public static int GetPLU(string opis, int poreska, decimal cena)
        {
            int plu = 0;
            try
            {
                object rez = NovaKomanda("SELECT PLU FROM Artikli WHERE Opis = @p0 AND PoreskaStopaId = @p1 AND Cena = @p2", opis, poreska, cena).ExecuteScalar();
                if (rez != null)
                    plu = Convert.ToInt32(rez);
            }
            catch (Exception ex)
            {
                Program.WriteToLogFile("Greska, GetPLU: " + ex.Message);
            }
            Program.databaseLocked = false;
            return plu;
        }

        public static void UpisiArtikal(Artikal a)
        {
            try
            {
                NovaKomanda("INSERT INTO Artikli (PLU, Barkod, Opis, Cena, PoreskaStopaId) VALUES (@p0, @p1, @p2, @p3, @p4)", a.PLU, a.Barkod, a.Opis, a.Cena, a.PoreskaStopaId).ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Program.WriteToLogFile("Greska, UpisiArtikal: " + ex.Message);
            }
            Program.databaseLocked = false;
        }

        /// <summary>
        /// After 0x6B D the printer holds no articles, so none stays here either.
        /// </summary>
        public static void ObrisiArtikle()
        {
            try
            {
                NovaKomanda("DELETE FROM Artikli").ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Program.WriteToLogFile("Greska, ObrisiArtikle: " + ex.Message);
            }
            Program.databaseLocked = false;
        }

        /// <summary>
        /// Loads the settings row into Program.podesavanja; with no row saved yet it stays empty.
        /// </summary>
        public static void UcitajPodesavanja()
        {
            try
            {
                using (SQLiteDataReader reader = NovaKomanda("SELECT ID, COM, Brzina, \"In\", \"Out\", Started FROM Podesavanja LIMIT 1").ExecuteReader())
                {
                    if (reader.Read())
                        Program.podesavanja = new Podesavanja(Convert.ToInt32(reader[0]), Convert.ToString(reader[1]), Convert.ToInt32(reader[2]), Convert.ToString(reader[3]), Convert.ToString(reader[4]), Convert.ToBoolean(reader[5]));
                }
            }
            catch (Exception ex)
            {
                Program.WriteToLogFile("Greska, UcitajPodesavanja: " + ex.Message);
            }
            Program.databaseLocked = false;
        }

        public static void SacuvajPodesavanja()
        {
            try
            {
                Podesavanja p = Program.podesavanja;
                NovaKomanda("INSERT OR REPLACE INTO Podesavanja (ID, COM, Brzina, \"In\", \"Out\", Started) VALUES (1, @p0, @p1, @p2, @p3, @p4)", p.COM, p.Brzina, p.In, p.Out, p.Started).ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Program.WriteToLogFile("Greska, SacuvajPodesavanja: " + ex.Message);
            }
            Program.databaseLocked = false;
        }
    }
}
