/*
 * Reads and writes two SQLite databases under Unity's persistentDataPath: DataHelper serves the
 * shared scene catalogue, user-to-brand table and schema version in Data/Data.db, and
 * UserDataHelper serves one per-user database for saved plans and marks. Most static methods open
 * their own connection, run one command and close it, turning SQL failures into false or null.
 * DataHelper's instance methods instead reuse SqlConn, opened by the constructor, to run many
 * inserts on one connection. CreateAllSceneDataBase and CreatUserSceneDataBase build the schemas
 * and are expected to run before the query methods. UserDataHelper's static fields hold the
 * current user, and User_Name picks which per-user file is opened.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using UnityEngine;

/// <summary>
/// 游戏数据存储
/// </summary>
public class DataHelper
{
    /// <summary>
    /// 场景对应风格
    /// </summary>
    private static Dictionary<string, int> SceneStyles = null;
    /// <summary>
    /// 场景对应功能
    /// </summary>
    private static Dictionary<string, int> SceneFunctions = null;

    /// <summary>
    /// The connection of this instance to the scene database at Strcn, opened by the constructor.
    /// </summary>
    public SqliteConnection SqlConn = new SqliteConnection(Strcn);

    /// <summary>
    /// Static fields are initialised before any instance exists, so SqlConn's initialiser can
    /// already read this path when the constructor runs.
    /// </summary>
    public static string Strcn = "data source=" + Application.persistentDataPath + "/Data/Data.db";

    /// <summary>
    /// Opens SqlConn for ExecuteNonQueryInit, InsertScene, SelectSceneByID and UpdateSceneClick,
    /// which use it without closing it, so whoever creates the instance is responsible for closing
    /// it.
    /// </summary>
    public DataHelper()
    {
        SqlConn.Open();
    }
    /// <summary>
    /// 执行操作
    /// </summary>
    /// <param name="strsq"></param>
    /// <returns></returns>
    public static bool ExecuteNonQuery(string strsq)
    {
        // Passes an empty parameter array, so the SQL given here must not contain any
        // @placeholders.
        return ExecuteNonQuery(strsq, new SqliteParameter[0]);
    }
    /// <summary>
    /// 执行带参数的操作
    /// </summary>
    /// <param name="strsq"></param>
    /// <param name="parameters"></param>
    /// <returns></returns>
    private static bool ExecuteNonQuery(string strsq, params SqliteParameter[] parameters)
    {
        // Every call gets a fresh connection that is closed on both paths, so no state is kept
        // between calls.
        SqliteConnection conn = new SqliteConnection(Strcn);
        try
        {
            conn.Open();
            SqliteCommand cmd = new SqliteCommand(strsq, conn);
            foreach (SqliteParameter parameter in parameters)
                cmd.Parameters.Add(parameter);
            // Any exception here (bad SQL, missing table, locked file) is caught below and
            // reported only as false, so the caller cannot tell which failure happened.
            cmd.ExecuteNonQuery();
            conn.Close();
            return true;
        }
        catch
        {
            conn.Close();
            return false;
        }
    }
    #region SceneDataBase
    /// <summary>
    /// 查询场景数据库
    /// </summary>
    /// <param name="sql"></param>
    /// <returns></returns>
    public static DataTable SelectDataBase(string sql)
    {
        return SelectDataBase(sql, new SqliteParameter[0]);
    }
    /// <summary>
    /// 带参数查询场景数据库
    /// </summary>
    /// <param name="sql"></param>
    /// <param name="parameters"></param>
    /// <returns></returns>
    private static DataTable SelectDataBase(string sql, params SqliteParameter[] parameters)
    {
        // Copies the whole result into a DataTable so the caller can read it after the connection
        // is closed; the result is null on any failure and an empty table when no rows match.
        SqliteConnection conn = new SqliteConnection(Strcn);
        try
        {
            conn.Open();
            SqliteCommand cmd = new SqliteCommand(sql, conn);
            foreach (SqliteParameter parameter in parameters)
                cmd.Parameters.Add(parameter);
            SqliteDataReader reader = cmd.ExecuteReader();
            DataTable table = new DataTable();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                // Columns are added by name only, so they get DataTable's default string type
                // whatever the SQLite column type is.
                table.Columns.Add(reader.GetName(i));
            }
            while (reader.Read())
            {
                DataRow dr = table.NewRow();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // Values are assigned by position, which matches the column order added above.
                    dr[i] = reader.GetValue(i);
                }
                table.Rows.Add(dr);
            }
            cmd.Dispose();
            reader.Close();
            conn.Close();
            SqliteConnection.ClearPool(conn);//不加此句，清除连接池，会造成destroy报错；
            return table;
        }
        catch
        {
            conn.Close();
            // The pool is cleared on the failure path as well, the same as on success.
            SqliteConnection.ClearPool(conn);
            return null;
        }
    }
    /// <summary>
    /// 获取场景样式
    /// </summary>
    /// <param name="SceneNumber"></param>
    /// <returns></returns>
    public static string GetSceneStyle(string SceneNumber)
    {
        string sql = "select space_style from scenelist where scene_number=@scene_number";
        DataTable table = SelectDataBase(sql, new SqliteParameter("@scene_number", SceneNumber));
        // Anything other than exactly one matching row gives an empty string, including duplicate
        // scene numbers and a failed query.
        if (table != null && table.Rows.Count == 1)
        {
            string styleId = table.Rows[0][0].ToString();
            if (styleId != string.Empty)
            {
                string text = string.Empty;
                // Loads the shared XML style nodes lazily the first time they are needed.
                if (GlobeClass.SceneTypeNodes == null)
                    GlobeClass.GetSceneType();
                // Keeps the name of the last node whose id matches and whose parentid is "1"; for
                // example styleId "5" gives the name of the node with id 5 under parent 1, and an
                // empty string if no such node exists.
                foreach (System.Xml.XmlNode node in GlobeClass.SceneTypeNodes)
                {
                    if (node.Attributes["id"].Value == styleId && node.Attributes["parentid"].Value == "1")
                    {
                        text = node.Attributes["name"].Value;
                    }
                }
                return text;
            }
            else
                return string.Empty;
        }
        else
            return string.Empty;
    }
    /// <summary>
    /// Removes every row of scenelist and leaves the table; returns false only if the command
    /// throws.
    /// </summary>
    public static bool DeleteAllScene()
    {
        string sql = "delete from scenelist";
        return ExecuteNonQuery(sql);
    }
    /// <summary>
    /// 增加场景点击量
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public static bool AddSceneClick(string ID)
    {
        // Increments inside SQL so no read is needed first; an id with no row updates nothing and
        // still returns true.
        string sql = "update scenelist set scene_clicksum=scene_clicksum+1 where id=@id";
        return ExecuteNonQuery(sql, new SqliteParameter("@id", ID));
    }
    /// <summary>
    /// 获取场景点击量
    /// </summary>
    /// <returns></returns>
    public static DataTable GetSceneClick()
    {
        string sql = "select id,scene_clicksum from scenelist";
        return SelectDataBase(sql);
    }
    /// <summary>
    /// 根据搜索查询场景
    /// </summary>
    /// <param name="text"></param>
    /// <param name="sort"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public static DataTable SelectSceneByText(string text, string sort, string type)
    {
        // Only these fixed column names are ever spliced into the ORDER BY text, with "id" for any
        // other sort value, while the search text and type are bound as parameters.
        string _sort = "id";
        switch (sort)
        {
            case "Area":
                _sort = "scene_area";
                break;
            case "Popularity":
                _sort = "scene_clicksum";
                break;
        }
        string sql = "select * from scenelist where scene_number like @text and scene_free=@type order by " + _sort + " desc";
        // Wraps the text in % wildcards, so "A1" matches any scene number containing A1 and an
        // empty text matches every number.
        return SelectDataBase(sql, new SqliteParameter("@text", "%" + text + "%"), new SqliteParameter("@type", type));
    }
    /// <summary>
    /// 根据类型和风格搜索场景
    /// </summary>
    /// <param name="function_space"></param>
    /// <param name="space_style"></param>
    /// <returns></returns>
    public static DataTable SelectSceneByTypeAndStyle(string function_space, string space_style, string product_cate, bool Is720, string Sort, string Type)
    {

        // Builds the WHERE clause piece by piece: the first active filter starts with "where",
        // later ones with "and", and the value "all" turns a filter off.
        List<SqliteParameter> parameters = new List<SqliteParameter>();
        string str = string.Empty;
        if (function_space != "all")
        {
            str += "where function_space like @function_space ";
            parameters.Add(new SqliteParameter("@function_space", "%" + function_space + "%"));
        }
        if (space_style != "all")
        {
            if (str != string.Empty)
            {
                str += "and space_style=@space_style ";
            }
            else
            {
                str += "where space_style=@space_style ";
            }
            parameters.Add(new SqliteParameter("@space_style", space_style));
        }
        if (product_cate != "all")
        {
            if (str != string.Empty)
            {
                str += "and product_cate like @product_cate ";
            }
            else
            {
                str += "where product_cate like @product_cate ";
            }
            parameters.Add(new SqliteParameter("@product_cate", "%" + product_cate + "%"));
        }
        // The tour filter is a fixed literal, so it adds no parameter.
        if (Is720)
        {
            if (str == string.Empty)
            {
                str = "where scene_istour='1'";
            }
            else
            {
                str += "and scene_istour='1'";
            }
        }
        string _sort = "id";
        switch (Sort)
        {
            case "Area":
                _sort = "scene_area";
                break;
            case "Popularity":
                _sort = "scene_clicksum";
                break;
        }
        // The scene_free filter is always applied. Example: ("all","3","all",true,"Area","1")
        // yields "select * from scenelist where space_style=@space_style and scene_istour='1' and
        // scene_free=@scene_free order by scene_area desc".
        if (str == string.Empty)
            str = "where scene_free=@scene_free";
        else
            str += " and scene_free=@scene_free";
        parameters.Add(new SqliteParameter("@scene_free", Type));
        string sql = "select * from scenelist " + str + " order by " + _sort + " desc";
        return SelectDataBase(sql, parameters.ToArray());
    }
    /// <summary>
    /// 根据场景ID查询场景
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static DataTable SelectSceneBySceneId(string id)
    {
        // Returns the table, or null on failure, so the caller has to check both the null case and
        // Rows.Count.
        string sql = "select * from scenelist where id=@id";
        return SelectDataBase(sql, new SqliteParameter("@id", id));
    }
    /// <summary>
    /// 根据场景编号查询场景
    /// </summary>
    /// <param name="Number"></param>
    /// <returns></returns>
    public static DataTable SelectSceneBySceneNumber(string Number)
    {
        // Scene numbers are not declared unique in the schema, so the table may hold more than one
        // row.
        string sql = "select * from scenelist where scene_number=@scene_number";
        return SelectDataBase(sql, new SqliteParameter("@scene_number", Number));
    }
    #endregion

    #region User
    /// <summary>
    /// 查询用户是否存在
    /// </summary>
    /// <param name="UserName"></param>
    /// <returns></returns>
    public static bool SelectUserByName(string UserName)
    {
        // Unlike the helpers above, this has no try/catch, so an open or query error reaches the
        // caller as an exception.
        string sql = "select id from userbrand where user_name=@user_name";

        SqliteConnection conn = new SqliteConnection(Strcn);
        conn.Open();
        SqliteCommand cmd = new SqliteCommand(sql, conn);
        cmd.Parameters.Add(new SqliteParameter("@user_name", UserName));
        SqliteDataReader reader = cmd.ExecuteReader();
        // Any matching row counts, so duplicate user names still return true.
        if (reader.Read())
        {
            conn.Close();
            return true;
        }
        else
        {
            conn.Close();
            return false;
        }
    }

    /// <summary>
    /// Returns an empty string for an unknown user; otherwise it reads brand_id from the first row
    /// a second query returns.
    /// </summary>
    public static string GetBrand(string User_Name)
    {
        if (SelectUserByName(User_Name))
        {
            string sql = "select brand_id from userbrand where user_name=@user_name";

            return SelectDataBase(sql, new SqliteParameter("@user_name", User_Name)).Rows[0][0].ToString();
        }
        else
        {
            return string.Empty;
        }
    }
    /// <summary>
    /// 获取用户有效期
    /// </summary>
    /// <param name="User_Name"></param>
    /// <returns></returns>
    public static string GetExptime(string User_Name)
    {
        if (SelectUserByName(User_Name))
        {
            string sql = "select exptime from userbrand where user_name=@user_name";
            // The try turns a null table or a missing row into an empty string instead of an
            // exception.
            try
            {
                return SelectDataBase(sql, new SqliteParameter("@user_name", User_Name)).Rows[0][0].ToString();
            }
            catch
            {
                return string.Empty;
            }
        }
        else
        {
            return string.Empty;
        }
    }
    /// <summary>
    /// 获取用户权限
    /// </summary>
    /// <param name="User_Name"></param>
    /// <returns></returns>
    public static string GetPermissions(string User_Name)
    {
        // Same two-step pattern as GetBrand: an existence check, then a read of the first matching
        // row.
        if (SelectUserByName(User_Name))
        {
            string sql = "select permissions from userbrand where user_name=@user_name";
            return SelectDataBase(sql, new SqliteParameter("@user_name", User_Name)).Rows[0][0].ToString();
        }
        else
        {
            return string.Empty;
        }
    }
    /// <summary>
    /// 获取用户角色
    /// 1=项目管理员，2=产品经理
    /// </summary>
    /// <param name="User_Name"></param>
    /// <returns></returns>
    public static string GetRole(string User_Name)
    {
        // The role is returned as the stored text, for example "1" or "2", and is not converted to
        // a number.
        if (SelectUserByName(User_Name))
        {
            string sql = "select role from userbrand where user_name=@user_name";
            return SelectDataBase(sql, new SqliteParameter("@user_name", User_Name)).Rows[0][0].ToString();
        }
        else
        {
            return string.Empty;
        }
    }
    /// <param name="User_Name"></param>
    /// <param name="Brand_Id"></param>
    /// <param name="Permissions"></param>
    /// <returns></returns>
    public static bool SetBrandAndIsInvitecode(string User_Name, string Brand_Id, string Permissions, string Exptime, string Role)
    {
        // Works as an upsert: inserts a row for a new user name, otherwise overwrites brand,
        // permissions, expiry and role on every row with that name.
        if (!SelectUserByName(User_Name))
        {
            string sql = "insert into userbrand (user_name,brand_id,permissions,exptime,role) values (@user_name,@brand_id,@permissions,@exptime,@role)";
            return ExecuteNonQuery(sql, new SqliteParameter("@user_name", User_Name), new SqliteParameter("@brand_id", Brand_Id), new SqliteParameter("@permissions", Permissions), new SqliteParameter("@exptime", Exptime), new SqliteParameter("@role", Role));
        }
        else
        {
            string sql = "update userbrand set brand_id=@brand_id,permissions=@permissions,exptime=@exptime,role=@role where user_name=@user_name";
            return ExecuteNonQuery(sql, new SqliteParameter("@user_name", User_Name), new SqliteParameter("@brand_id", Brand_Id), new SqliteParameter("@permissions", Permissions), new SqliteParameter("@exptime", Exptime), new SqliteParameter("@role", Role));
        }
    }
    #endregion

    #region 创建场景数据库
    /// <summary>
    /// Reads the row with id 1; a missing file, table or row all give an empty string, which
    /// CreateAllSceneDataBase treats as outdated.
    /// </summary>
    public static string GetDBVersion()
    {
        string sql = "select version from dbversion where id=1";
        try
        {
            return SelectDataBase(sql).Rows[0][0].ToString();
        }
        catch
        {
            return string.Empty;
        }
    }
    public static void CreateAllSceneDataBase()
    {
        // The schema version this code expects; whenever the stored version differs, all three
        // tables are dropped and rebuilt, which erases every scene and userbrand row.
        string newVersion = "1.6";
        string sql = @"DROP TABLE IF EXISTS [scenelist];CREATE TABLE [scenelist]
                                   ([id] [varcher](20) NOT NULL,[scene_number] [text] NOT NULL, [scene_image] [text] NOT NULL ,
                                   [scene_version] [text] NOT NULL, [scene_text] [text] NOT NULL, [function_space] [text],
                                   [space_style] [text],[product_cate] [text],[scene_url] [text] Not Null,[scene_path] [text] NOT NULL,[scene_istour] [vercher](2) NOT NULL,[scene_clicksum][int](10),
                                   [scene_area][varcher](20),[scene_free][varcher](2))";
        string sql1 = @"DROP TABLE IF EXISTS [userbrand];CREATE TABLE [userbrand]
                                   ([id] INTEGER PRIMARY KEY,[user_name] [text] NOT NULL, [brand_id] [varcher](20) NOT NULL,[permissions] [text] NOT NULL,[exptime][text],[role][vercher](1) NOT NULL)";
        string sql2 = @"DROP TABLE IF EXISTS [dbversion];CREATE TABLE [dbversion]
                                   ([id] INTEGER PRIMARY KEY,[version] [text] NOT NULL)";
        try
        {
            if (!System.IO.Directory.Exists(Application.persistentDataPath + "/Data"))
            {
                System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/Data");
            }
            string strDBFile = Application.persistentDataPath + "/Data/Data.db";
            // When the file does not exist, opening the connection creates it, and the full script
            // then builds the schema.
            if (!System.IO.File.Exists(strDBFile))
            {
                SqliteConnection conn = new SqliteConnection(Strcn);
                conn.Open();
                // dbversion is rebuilt and its row inserted first; because the table is new, that
                // row gets id 1, which is the row GetDBVersion reads.
                string script = sql2 + ";insert into dbversion (version) values ('" + newVersion + "');" + sql + ";" + sql1;
                // A SqliteConnection as the second argument selects the public overload below,
                // which throws instead of returning false, so failures reach the catch block.
                ExecuteNonQuery(script, conn);
            }
            else
            {
                string version = GetDBVersion();
                if (version != newVersion)
                {
                    SqliteConnection conn = new SqliteConnection(Strcn);
                    conn.Open();
                    string script = sql2 + ";insert into dbversion (version) values ('" + newVersion + "');" + sql + ";" + sql1;
                    ExecuteNonQuery(script, conn);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex.ToString());
            UguiMessageBox.Show("提示", ex.Message, UguiMessageButtonStyle.Ok);
        }
    }

    /// <summary>
    /// 执行操作
    /// </summary>
    /// <param name="sql"></param>
    /// <param name="conn"></param>
    public static void ExecuteNonQuery(string sql, SqliteConnection conn)
    {
        // Opens the connection only if needed and closes it after success; if the command throws,
        // the exception propagates and the connection stays open.
        if (conn.State == ConnectionState.Closed)
            conn.Open();
        SqliteCommand cmd = new SqliteCommand(sql, conn);
        cmd.ExecuteNonQuery();
        conn.Close();
    }
    #endregion
    /// <summary>
    /// 执行操作
    /// </summary>
    /// <param name="strsq"></param>
    /// <returns></returns>
    public bool ExecuteNonQueryInit(string strsq)
    {
        return ExecuteNonQueryInit(strsq, new SqliteParameter[0]);
    }
    /// <summary>
    /// 执行带参数的操作
    /// </summary>
    /// <param name="strsq"></param>
    /// <param name="parameters"></param>
    /// <returns></returns>
    private bool ExecuteNonQueryInit(string strsq, params SqliteParameter[] parameters)
    {
        // Requires SqlConn to be open, which the constructor does, and leaves it open so a batch
        // of inserts can share it.
        try
        {
            SqliteCommand cmd = new SqliteCommand(strsq, SqlConn);//放含有sql语句的参数的
            foreach (SqliteParameter parameter in parameters)
                cmd.Parameters.Add(parameter);
            cmd.ExecuteNonQuery();
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// 循环插入场景
    /// </summary>
    /// <param name="ID"></param>
    /// <param name="Scene_Number"></param>
    /// <param name="Scene_Image"></param>
    /// <param name="Scene_Version"></param>
    /// <param name="Scene_Text"></param>
    /// <param name="Function_Space"></param>
    /// <param name="Space_Style"></param>
    /// <param name="Product_Cate"></param>
    /// <param name="Scene_Url"></param>
    /// <param name="Scene_Path"></param>
    /// <param name="Scene_Istour"></param>
    /// <param name="Scene_ClickSum"></param>
    /// <param name="Scene_Area"></param>
    /// <param name="Scene_Type"></param>
    /// <returns></returns>
    public bool InsertScene(string ID, string Scene_Number, string Scene_Image, string Scene_Version, string Scene_Text, string Function_Space, string Space_Style, string Product_Cate, string Scene_Url, string Scene_Path, string Scene_Istour, string Scene_ClickSum, string Scene_Area, string Scene_Type)
    {
        // Existing ids are skipped and reported as success, so an existing row keeps its old
        // values instead of being updated.
        if (!SelectSceneByID(ID))
        {
            string sql = "insert into scenelist (id,scene_number,scene_image,scene_version,scene_text,function_space,space_style,product_cate,scene_url,scene_path,scene_istour,scene_clicksum,scene_area,scene_free) values (@id,@scene_number,@scene_image,@scene_version,@scene_text,@function_space,@space_style,@product_cate,@scene_url,@scene_path,@scene_istour,@scene_clicksum,@scene_area,@scene_free)";
            return ExecuteNonQueryInit(sql,
                new SqliteParameter("@id", ID),
                new SqliteParameter("@scene_number", Scene_Number),
                new SqliteParameter("@scene_image", Scene_Image),
                new SqliteParameter("@scene_version", Scene_Version),
                new SqliteParameter("@scene_text", Scene_Text),
                new SqliteParameter("@function_space", Function_Space),
                new SqliteParameter("@space_style", Space_Style),
                new SqliteParameter("@product_cate", Product_Cate),
                new SqliteParameter("@scene_url", Scene_Url),
                new SqliteParameter("@scene_path", Scene_Path),
                new SqliteParameter("@scene_istour", Scene_Istour),
                new SqliteParameter("@scene_clicksum", Scene_ClickSum),
                new SqliteParameter("@scene_area", Scene_Area),
                new SqliteParameter("@scene_free", Scene_Type));
        }
        else
        {
            return true;
        }
    }
    /// <summary>
    /// 根据场景ID查该场景是否存在
    /// </summary>
    /// <param name="SceneId"></param>
    /// <returns></returns>
    public bool SelectSceneByID(string SceneId)
    {
        string sql = "select id from scenelist where id=@id";
        SqliteCommand cmd = new SqliteCommand(sql, SqlConn);
        cmd.Parameters.Add(new SqliteParameter("@id", SceneId));
        // The reader is closed before returning, so it does not stay open on the shared SqlConn.
        SqliteDataReader reader = cmd.ExecuteReader();
        if (reader.Read())
        {
            reader.Close();
            return true;
        }
        else
        {
            reader.Close();
            return false;
        }
    }
    /// <summary>
    /// 更新场景点击量
    /// </summary>
    /// <param name="ID"></param>
    /// <param name="ClickSum"></param>
    /// <returns></returns>
    public bool UpdateSceneClick(string ID, string ClickSum)
    {
        // Writes an absolute count, unlike AddSceneClick, which adds one to the stored value.
        string sql = "update scenelist set scene_clicksum=@clicksum where id=@id";
        return ExecuteNonQueryInit(sql, new SqliteParameter("@clicksum", ClickSum), new SqliteParameter("@id", ID));
    }
}
/// <summary>
/// 用户数据存储、方案、场景、界标
/// </summary>
public class UserDataHelper
{
    /// <summary>
    /// 用户名
    /// </summary>
    public static string User_Name = "demouser001";
    /// <summary>
    /// 品牌
    /// </summary>
    public static string Brand = "3";
    /// <summary>
    /// 权限
    /// </summary>
    public static string Permissions = "1111";
    /// <summary>
    /// 性别
    /// </summary>
    public static string Sex = "男";
    /// <summary>
    /// 姓名
    /// </summary>
    public static string PeopleName = "demoperson";
    /// <summary>
    /// 手机
    /// </summary>
    public static string PhoneNumber = "00000000000";
    /// <summary>
    /// 有效时间
    /// </summary>
    public static DateTime ExpirationTime = new DateTime();
    /// <summary>
    /// 1=项目管理员，2=产品经理
    /// </summary>
    public static string Role = "1";
    /// <summary>
    /// 1=IVPApp登陆;2=Unity登陆（所有资源都在同一级目录）
    /// </summary>
    public static string Loginway = "1";
    /// <summary>
    /// Rebuilt on every call, so changing User_Name switches every later query to that user's file,
    /// for example User/u1/Data/Data.db for "u1".
    /// </summary>
    public static string GetConnString()
    {
        return "data source=" + Application.persistentDataPath + "/User/" + User_Name + "/Data/Data.db";
    }
    /// <summary>
    /// 执行操作
    /// </summary>
    /// <param name="strsq"></param>
    /// <returns></returns>
    public static bool ExecuteNonQuery(string strsq)
    {
        return ExecuteNonQuery(strsq, new SqliteParameter[0]);
    }
    /// <summary>
    /// 执行带参数的操作
    /// </summary>
    /// <param name="strsq"></param>
    /// <param name="parameters"></param>
    /// <returns></returns>
    private static bool ExecuteNonQuery(string strsq, params SqliteParameter[] parameters)
    {
        // Same contract as DataHelper's version, but aimed at the current user's database.
        SqliteConnection conn = new SqliteConnection(GetConnString());
        try
        {
            conn.Open();
            SqliteCommand cmd = new SqliteCommand(strsq, conn);//放含有sql语句的参数的
            foreach (SqliteParameter parameter in parameters)
                cmd.Parameters.Add(parameter);
            cmd.ExecuteNonQuery();
            conn.Close();
            return true;
        }
        catch
        {
            conn.Close();
            return false;
        }
    }
    /// <summary>
    /// 查询数据库
    /// </summary>
    /// <param name="sql"></param>
    /// <returns></returns>
    public static DataTable SelectDataBase(string sql)
    {
        return SelectDataBase(sql, new SqliteParameter[0]);
    }
    /// <summary>
    /// 带参数查询数据库
    /// </summary>
    /// <param name="sql"></param>
    /// <param name="parameters"></param>
    /// <returns></returns>
    private static DataTable SelectDataBase(string sql, params SqliteParameter[] parameters)
    {
        // Same copy-to-DataTable approach as DataHelper.SelectDataBase, returning null on failure,
        // but without clearing the connection pool.
        SqliteConnection conn = new SqliteConnection(GetConnString());
        try
        {
            conn.Open();
            SqliteCommand cmd = new SqliteCommand(sql, conn);
            foreach (SqliteParameter parameter in parameters)
                cmd.Parameters.Add(parameter);
            SqliteDataReader reader = cmd.ExecuteReader();
            DataTable table = new DataTable();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                table.Columns.Add(reader.GetName(i));
            }
            while (reader.Read())
            {
                DataRow dr = table.NewRow();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    dr[i] = reader.GetValue(i);
                }
                table.Rows.Add(dr);
            }
            conn.Close();
            return table;
        }
        catch
        {
            conn.Close();
            return null;
        }
    }
    #region 方案
    /// <summary>
    /// 根据方案名查找该方案
    /// </summary>
    /// <param name="PlanName"></param>
    /// <returns></returns>
    public static bool SelectPlanByName(string PlanName)
    {
        // A plan is identified by both its name and the current Brand, so the same name under
        // another brand is not found.
        string sql = "select id from userplan where plan_name=@plan_name and user_brand=@user_brand";
        SqliteConnection conn = new SqliteConnection(GetConnString());
        conn.Open();
        SqliteCommand cmd = new SqliteCommand(sql, conn);
        cmd.Parameters.Add(new SqliteParameter("@plan_name", PlanName));
        cmd.Parameters.Add(new SqliteParameter("@user_brand", Brand));
        SqliteDataReader reader = cmd.ExecuteReader();
        if (reader.Read())
        {
            conn.Close();
            return true;
        }
        else
        {
            conn.Close();
            return false;
        }
    }
    /// <summary>
    /// 插入方案
    /// </summary>
    /// <param name="PlanName"></param>
    /// <param name="SceneNumber"></param>
    /// <returns></returns>
    public static bool InsertPlan(string PlanName, string SceneNumber, string PlanTime)
    {
        // An existing plan with this name and brand is left unchanged and the call still returns
        // true.
        if (!SelectPlanByName(PlanName))
        {
            string sql = "insert into userplan (user_brand,plan_name,scene_number,plan_time) values (@user_brand,@plan_name,@scene_number,@plan_time)";
            return ExecuteNonQuery(sql, new SqliteParameter("@user_brand", Brand), new SqliteParameter("@plan_name", PlanName), new SqliteParameter("@scene_number", SceneNumber), new SqliteParameter("@plan_time", PlanTime));
        }
        else
        {
            return true;
        }
    }
    /// <summary>
    /// 删除方案
    /// </summary>
    /// <param name="PlanName"></param>
    /// <returns></returns>
    public static bool DeletePlan(string PlanName)
    {
        // Deletes only plans of the current Brand.
        string sql = "delete from userplan where plan_name=@plan_name and user_brand=@user_brand";
        return ExecuteNonQuery(sql, new SqliteParameter("@plan_name", PlanName), new SqliteParameter("@user_brand", Brand));
    }
    /// <summary>
    /// 获取方案
    /// </summary>
    /// <returns></returns>
    public static DataTable GetPlan()
    {
        // Sorted by id descending, so the plans inserted most recently come first.
        string sql = "select * from userplan where user_brand=@user_brand order by id desc";
        return SelectDataBase(sql, new SqliteParameter("@user_brand", Brand));
    }
    #endregion
    #region 界标
    /// <summary>
    /// 根据名称为界标名称查询是否存在,1=场景界标，2=风格界标；3=功能界标
    /// </summary>
    /// <param name="name"></param>
    public static bool ExistsModeByName(string name)
    {
        // Matches on name alone, whatever the type, so a name used for one mark type blocks
        // inserting it under another.
        string sql = "select * from modelist where mode_name=@mode_name";
        // The using block disposes the connection even when returning from inside it.
        using (SqliteConnection conn = new SqliteConnection(GetConnString()))
        {
            conn.Open();
            SqliteCommand cmd = new SqliteCommand(sql, conn);
            cmd.Parameters.Add(new SqliteParameter("@mode_name", name));
            SqliteDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
    /// <summary>
    /// 插入界标
    /// </summary>
    /// <param name="Mode_Name"></param>
    /// <param name="Mode_Type"></param>
    /// <returns></returns>
    public static bool InsertMode(string Mode_Name, string Mode_Type)
    {
        // Like InsertPlan, a duplicate name counts as success and nothing is written.
        if (!ExistsModeByName(Mode_Name))
        {
            string sql = "insert into modelist (mode_name,mode_type) values (@mode_name,@mode_type)";
            return ExecuteNonQuery(sql, new SqliteParameter("@mode_name", Mode_Name), new SqliteParameter("@mode_type", Mode_Type));
        }
        else
        {
            return true;
        }
    }
    /// <summary>
    /// 删除界标
    /// </summary>
    /// <param name="Mode_Name"></param>
    /// <returns></returns>
    public static bool DeleteModeByName(string Mode_Name)
    {
        string sql = "delete from modelist where mode_name=@mode_name";
        return ExecuteNonQuery(sql, new SqliteParameter("@mode_name", Mode_Name));
    }
    /// <summary>
    /// 根据界标类型查询
    /// </summary>
    /// <param name="Mode_Type"></param>
    /// <returns></returns>
    public static DataTable SelectModeByType(string Mode_Type)
    {
        // Results are ordered alphabetically by name.
        string sql = "select mode_name,mode_type from modelist where mode_type=@mode_type order by mode_name";
        return SelectDataBase(sql, new SqliteParameter("@mode_type", Mode_Type));
    }
    /// <summary>
    /// 根据Type获取该类界标总数
    /// </summary>
    /// <param name="Mode_Type"></param>
    /// <returns></returns>
    public static int GetModeSumByType(string Mode_Type)
    {
        string sql = "select count(id) from modelist where mode_type=@mode_type";
        // count(id) always yields exactly one row, which comes back as text and is parsed, for
        // example "3" becomes 3.
        return int.Parse(SelectDataBase(sql, new SqliteParameter("@mode_type", Mode_Type)).Rows[0][0].ToString());
    }
    #endregion
    #region 创建数据库
    /// <summary>
    /// 创建用户场景相关数据库
    /// </summary>
    public static void CreatUserSceneDataBase()
    {
        // Tables are only created when the file is new; an existing file is left as it is, with no
        // version check.
        try
        {
            //判断文件夹是否存在
            if (!System.IO.Directory.Exists(Application.persistentDataPath + "/User/" + User_Name + "/Data"))
            {
                System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/User/" + User_Name + "/Data");
            }
            //创建数据库
            string strDBFile = Application.persistentDataPath + "/User/" + User_Name + "/Data/Data.db";
            if (!System.IO.File.Exists(strDBFile))
            {
                // The empty file is created first; CreateTable then connects to the same path
                // through GetConnString because User_Name has not changed.
                SqliteConnection.CreateFile(strDBFile);
                //创建连接字符串构造器
                SqliteConnectionStringBuilder cnBuilder = new SqliteConnectionStringBuilder();
                //设置数据源
                cnBuilder.DataSource = strDBFile;
                //创建方案列表
                string sql1 = @"DROP TABLE IF EXISTS [userplan];CREATE TABLE [userplan]
                                   ([id] INTEGER PRIMARY KEY,[user_brand] [text] NOT NULL,[plan_name] [text] NOT NULL,[scene_number] [text] NOT NULL,[plan_time] [text] NOT NULL)";
                //创建界标列表
                string sql2 = @"DROP TABLE IF EXISTS [modelist];CREATE TABLE [modelist]
                                   ([id] INTEGER PRIMARY KEY,[mode_name] [text] NOT NULL,[mode_type] [text] NOT NULL)";

                CreateTable(sql1);
                CreateTable(sql2);
            }
        }
        catch (Exception ex)
        {
            // Any failure, including one from CreateTable, ends up in this message box.
            UguiMessageBox.Show("提示", ex.Message, UguiMessageButtonStyle.Ok);
        }
    }

    /// <summary>
    /// Has no error handling of its own; exceptions pass to the caller.
    /// </summary>
    public static void CreateTable(string sql)
    {
        SqliteConnection conn = new SqliteConnection(GetConnString());
        conn.Open();
        SqliteCommand comm = new SqliteCommand(sql, conn);
        comm.ExecuteNonQuery();
        conn.Close();
    }
    #endregion
}
