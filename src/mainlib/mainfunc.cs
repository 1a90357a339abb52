/*
 * Answers single-value lookups against the MySQL database named by the dbo connection string. Each
 * query method hands a fixed SQL text and its arguments to GetValue. GetValue opens a fresh
 * connection for that one query and gives a missing or DBNull result as an empty string.
 */
using System;
using System.Configuration;
using MySqlConnector;

namespace mainlib;

public class mainfunc
{
    // sql's first value, with values as @p0, @p1...; "" for none.
    private string GetValue(string sql, params object[] values)
    {
        using var conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["dbo"].ConnectionString);
        using var cmd = new MySqlCommand(sql, conn);
        for (int i = 0; i < values.Length; i++)
        {
            cmd.Parameters.AddWithValue("@p" + i, values[i]);
        }
        conn.Open();
        return ISDBNULLT(cmd.ExecuteScalar());
    }

    /// <summary>
    /// count(*) always returns one row, so GetValue never gives "" here and the conversion gets a
    /// number; 0 means the user lacks that menu.
    /// </summary>
    public int CheckUserMenu(string userId, string menuId) =>
        Convert.ToInt32(GetValue("select count(*) from SYS_usermenu where USER_ID = @p0 and MENU_ID = @p1", userId, menuId));

    public string GetUserNO_STORE(string userId) => GetValue("select NO_STORE from SYS_user where USER_ID = @p0", userId);

    public string GetUserNO_STORE_HQ(string userId) => GetValue("select NO_STORE_HQ from SYS_user where USER_ID = @p0", userId);

    public string ISDBNULLT(object value) => value == null || value == DBNull.Value ? "" : value.ToString();

    public dblib.cPOS_NM_STORE GetPOS_NM_STORE(dblib.cPOS_NM_STORE cPOS_NM_STORE_)
    {
        // Fills NM_STORE on the caller's object and returns that same instance, so the other
        // fields stay as passed; an unknown store leaves NM_STORE as "".
        cPOS_NM_STORE_.NM_STORE = GetValue("select NM_STORE from POS_storedat where NO_STORE = @p0", cPOS_NM_STORE_.NO_STORE);
        return cPOS_NM_STORE_;
    }

    /// <summary>
    /// The query selects the comcode it was given, so the result is that comcode when a matching
    /// row exists and "" otherwise.
    /// </summary>
    public dblib.cPOS_passwd GetPOS_PASSWD(string userId, string comcode) =>
        new dblib.cPOS_passwd { comcode = GetValue("select comcode from POS_passwd where USER_ID = @p0 and comcode = @p1", userId, comcode) };
}
