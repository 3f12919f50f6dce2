/*
 * Stores and reads site data in a SQLite database: typed settings kept as one XML row per settings
 * class, slideshow entries and navigation menu entries. Each public method opens its own
 * SQLiteQuery on Config.SQLITE_CONNECTION_STRING inside a using block, binds named parameters,
 * runs one or two statements and disposes the query before returning, so no connection state is
 * shared between calls. Settings are keyed by the full type name of the class: SaveSetting
 * serializes the object to XML and hands the row to saveSetting, which updates or inserts it, and
 * GetSetting finds the row by the same name and deserializes its Data column back into that class.
 * Add methods report the new row id, update methods echo the caller's id, and delete methods
 * report whether any row was removed.
 */
using System;
using System.Collections.Generic;
using System.Data;

using SleepingTiger.Common;
using SleepingTiger.DataAccess;
using SleepingTiger.DataAccess.SQLite;

using BizPortal.Entity;
using BizPortal.IDAL;

namespace BizPortal.SQLiteDAL
{
    /// <summary>
    /// 数据库操作方法
    /// </summary>
    public class SettingDao : ISettingDao
    {
        #region ISettingDao 成员

        /// <summary>
        /// 获取设置信息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetSetting<T>() where T : Setting, new()
        {
            // The full type name is the row key, so a settings class that is renamed or moved to
            // another namespace no longer finds its stored row; e.g. class Foo in namespace Bar is
            // looked up under exactly "Bar.Foo".
            string type = typeof(T).FullName;
            // LIMIT 1 means only the first matching row is read if more than one row shares a type
            // name.
            string sql = "SELECT * FROM [Setting] WHERE [Type] = @Type LIMIT 1";

            Setting setting = null;

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                // 建立参数
                query.CreateParameter<string>("@Type", type, DbType.String);

                // 执行查询
                using (XSQLiteDbReader reader = query.ExecuteReader(sql))
                {
                    if (reader.Next)
                    {
                        // The row is copied into a plain Setting while the reader is open;
                        // deserialization waits until the reader and query are disposed.
                        setting = new Setting(reader);
                    }
                }
            }

            // No stored row yields default(T), which is null because T is constrained to the
            // Setting class, so callers must check for null.
            if ( setting == null )
            {
                return default(T);
            }

            // Only the Data column feeds the result; the row's Name and Type columns are not
            // copied onto the returned object.
            return XMLHelper.DeSerializeClass<T>(setting.Data);
        }

        /// <summary>
        /// Returns true only when serialization produced non-empty XML and saveSetting changed a
        /// row; any exception from serializing or writing is logged through LogHelper and turned
        /// into false, so it never reaches the caller.
        /// </summary>
        public bool SaveSetting<T>(T setting) where T : Setting, new()
        {
            bool success = false;

            try
            {
                // The whole object is serialized before Type and Data are assigned below, so the
                // XML holds the values those two properties had on entry, not the ones about to be
                // written.
                string data = XMLHelper.SerializeClass<T>(setting);

                if (!string.IsNullOrEmpty(data))
                {
                    // Type comes from T rather than from the instance, matching the key
                    // GetSetting<T> searches for; the caller's object is modified in place.
                    setting.Type = typeof(T).FullName;
                    setting.Data = data;

                    success = saveSetting(setting);
                }
                else
                {
                    // Empty XML skips the database entirely and reports failure.
                    success = false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex);
                success = false;
            }

            return success;
        }

        #endregion ISettingDao 成员

        #region 设置 - register mothods

        /// <summary>
        /// Upserts one Setting row keyed by Type: a SELECT first decides between UPDATE and INSERT,
        /// and the result is true when the chosen statement affects at least one row. The check and
        /// the write run one after the other on the same SQLiteQuery.
        /// </summary>
        private bool saveSetting(Setting setting)
        {
            bool success = false;
            // The check uses its own parameter name, @CheckType, separate from the @Type bound
            // later for the write.
            string sql = "SELECT * FROM [Setting] WHERE [Type] = @CheckType LIMIT 1";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                // 建立参数
                query.CreateParameter<string>("@CheckType", setting.Type, DbType.String);

                // 检查是否已存在
                bool exists = false;
                // The reader is disposed before the write statement runs on the same query.
                using (XSQLiteDbReader reader = query.ExecuteReader(sql))
                {
                    if (reader.Next)
                    {
                        exists = true;
                    }
                }

                string saveSql;
                if (exists)
                {
                    // Type is the key and is left unchanged while Name and Data are rewritten; if
                    // several rows share the Type, all of them are updated.
                    saveSql = "UPDATE [Setting] SET [Name] = @Name, [Data] = @Data WHERE [Type] = @Type";
                }
                else
                {
                    saveSql = "INSERT INTO [Setting]([Name], [Type], [Data]) VALUES(@Name, @Type, @Data)";
                }

                // Write parameters are bound only after the existence check; both the UPDATE and
                // the INSERT text refer to all three names.
                query.CreateParameter<string>("@Type", setting.Type, DbType.String);
                query.CreateParameter<string>("@Name", setting.Name, DbType.String);
                query.CreateParameter<string>("@Data", setting.Data, DbType.String);

                // 执行
                int ret = query.ExecuteNonQuery(saveSql);

                // e.g. an UPDATE matching one row returns 1 and gives true; 0 affected rows gives
                // false.
                success = (ret > 0);
            }

            return success;
        }

        #endregion

        #region 幻灯片

        /// <summary>
        /// 添加一个幻灯片
        /// </summary>
        /// <param name="slider">幻灯片记录</param>
        /// <returns>成功则返回添加幻灯片的编号，否则返回0</returns>
        public int AddLanternSlide(LanternSlide slider)
        {
            int sliderId = 0;
            string sql = "INSERT INTO [LanternSlide]" +
                         "([Name], [Title], [Link], [Url], [Thumb], [SortOrder]) " +
                         "VALUES(@Name, @Title, @Link, @Url, @Thumb, @SortOrder)";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                // 建立参数
                query.CreateParameter<string>("@Name", slider.Name, DbType.String);
                query.CreateParameter<string>("@Title", slider.Title, DbType.String);
                query.CreateParameter<string>("@Link", slider.Link, DbType.String);
                query.CreateParameter<string>("@Url", slider.Url, DbType.String);
                query.CreateParameter<string>("@Thumb", slider.Thumb, DbType.String);
                query.CreateParameter<int>("@SortOrder", slider.SortOrder, DbType.Int32);
                
                // 执行
                sliderId = query.ExecuteNonQuery(sql);
                if (sliderId > 0)
                {
                    // ExecuteNonQuery first returns the affected row count (1 for a good insert);
                    // only then is the value replaced by the new id, e.g. 1 becomes 12 if SQLite
                    // assigned rowid 12. last_insert_rowid() is per connection in SQLite, so it is
                    // read on the same query before it is disposed.
                    sliderId = query.ExecuteScalar<int>("SELECT last_insert_rowid()");
                }
            }

            return sliderId;
        }

        /// <summary>
        /// 更新幻灯片记录
        /// </summary>
        /// <param name="slider">幻灯片记录</param>
        /// <returns>成功返回信息编号，否则返回0</returns>
        public int UpdateLanternSlide(LanternSlide slider)
        {
            int sliderId = 0;
            string sql = "UPDATE [LanternSlide] SET " +
                         "[Name] = @Name, [Title] = @Title, [Link] = @Link, [Url] = @Url, " +
                         "[Thumb] = @Thumb, [SortOrder] = @SortOrder " +
                         "WHERE [SlideId] = @SlideId";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                // 建立参数
                query.CreateParameter<string>("@Name", slider.Name, DbType.String);
                query.CreateParameter<string>("@Title", slider.Title, DbType.String);
                query.CreateParameter<string>("@Link", slider.Link, DbType.String);
                query.CreateParameter<string>("@Url", slider.Url, DbType.String);
                query.CreateParameter<string>("@Thumb", slider.Thumb, DbType.String);
                query.CreateParameter<int>("@SortOrder", slider.SortOrder, DbType.Int32);
                query.CreateParameter<int>("@SlideId", slider.SlideId, DbType.Int32);
                
                // 执行
                sliderId = query.ExecuteNonQuery(sql);
                // A matched update returns the caller's SlideId rather than the row count, and 0
                // rows returns 0; a slide whose SlideId is 0 therefore reads as failure either
                // way.
                if (sliderId > 0)
                {
                    sliderId = slider.SlideId;
                }
            }

            return sliderId;
        }

        /// <summary>
        /// 删除幻灯片
        /// </summary>
        /// <param name="sliderId">幻灯片编号</param>
        /// <returns>true成功，false失败</returns>
        public bool DeleteLanternSlide(int sliderId)
        {
            bool success = false;
            string sql = "DELETE FROM [LanternSlide] WHERE [SlideId] = @SlideId";
            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<int>("@SlideId", sliderId, DbType.Int32);
                // True when at least one row was deleted; deleting an id that does not exist
                // returns false without an error.
                success = 0 < query.ExecuteNonQuery(sql);
            }

            return success;
        }

        /// <summary>
        /// 获取一条幻灯片记录
        /// </summary>
        /// <param name="sliderId">幻灯片编号</param>
        /// <returns>LanternSlide</returns>
        public LanternSlide GetLanternSlide(int sliderId)
        {
            LanternSlide slider = null;

            string sql = "SELECT * FROM [LanternSlide] WHERE [SlideId] = @SlideId LIMIT 1";
            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<int>("@SlideId", sliderId, DbType.Int32);

                using (XSQLiteDbReader reader = query.ExecuteReader(sql))
                {
                    if (reader.Next)
                    {
                        // Stays null when no row has this id.
                        slider = new LanternSlide(reader);
                    }
                }
            }

            return slider;
        }

        /// <summary>
        /// 获取所有幻灯片列表
        /// </summary>
        /// <returns>所有幻灯片列表</returns>
        public List<LanternSlide> GetAllLanternSlideList()
        {
            List<LanternSlide> sliderList = new List<LanternSlide>();

            // Slides come back in ascending SortOrder; the SQL sets no order between equal
            // SortOrder values. No rows gives an empty list, not null.
            string sql = "SELECT * FROM [LanternSlide] ORDER BY [SortOrder] ASC";
            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                using (XSQLiteDbReader reader = query.ExecuteReader(sql))
                {
                    while (reader.Next)
                    {
                        LanternSlide slider = new LanternSlide(reader);
                        sliderList.Add(slider);
                    }
                }
            }

            return sliderList;
        }

        #endregion 幻灯片

        #region 菜单

        /// <summary>
        /// 添加一个菜单
        /// </summary>
        /// <param name="menu">菜单记录</param>
        /// <returns>成功则返回菜单编号，否则返回0</returns>
        public int AddNavMenu(NavMenu menu)
        {
            int menuId = 0;
            string sql = "INSERT INTO [NavMenu]([Name], [Title], [Link], [ParentMenuId], [Position], [SortOrder]) " +
                         "VALUES(@Name, @Title, @Link, @ParentMenuId, @Position, @SortOrder)";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                // 建立参数
                query.CreateParameter<string>("@Name", menu.Name, DbType.String);
                query.CreateParameter<string>("@Title", menu.Title, DbType.String);
                query.CreateParameter<string>("@Link", menu.Link, DbType.String);
                query.CreateParameter<int>("@ParentMenuId", menu.ParentMenuId, DbType.Int32);
                // Position is cast to byte and bound as DbType.Byte, the same way in add and
                // update.
                query.CreateParameter<byte>("@Position", (byte)menu.Position, DbType.Byte);
                query.CreateParameter<int>("@SortOrder", menu.SortOrder, DbType.Int32);

                // 执行
                menuId = query.ExecuteNonQuery(sql);
                if (menuId > 0)
                {
                    // Same pattern as AddLanternSlide: the affected count first, then
                    // last_insert_rowid() on the same query.
                    menuId = query.ExecuteScalar<int>("SELECT last_insert_rowid()");
                }
            }

            return menuId;
        }

        /// <summary>
        /// 更新菜单记录
        /// </summary>
        /// <param name="menu">菜单记录</param>
        /// <returns>成功返回信息编号，否则返回0</returns>
        public int UpdateNavMenu(NavMenu menu)
        {
            int menuId = 0;
            string sql = "UPDATE [NavMenu] SET " +
                         "[Name] = @Name, [Title] = @Title, [Link] = @Link, [ParentMenuId] = @ParentMenuId, " +
                         "[Position] = @Position, [SortOrder] = @SortOrder " +
                         "WHERE [MenuId] = @MenuId";

            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                // 建立参数
                query.CreateParameter<string>("@Name", menu.Name, DbType.String);
                query.CreateParameter<string>("@Title", menu.Title, DbType.String);
                query.CreateParameter<string>("@Link", menu.Link, DbType.String);
                query.CreateParameter<int>("@ParentMenuId", menu.ParentMenuId, DbType.Int32);
                query.CreateParameter<byte>("@Position", (byte)menu.Position, DbType.Byte);
                query.CreateParameter<int>("@SortOrder", menu.SortOrder, DbType.Int32);
                query.CreateParameter<int>("@MenuId", menu.MenuId, DbType.Int32);


                // 执行
                menuId = query.ExecuteNonQuery(sql);
                if (menuId > 0)
                {
                    // Returns the caller's MenuId on success and 0 when no row matched.
                    menuId = menu.MenuId;
                }
            }

            return menuId;
        }

        /// <summary>
        /// 删除菜单
        /// </summary>
        /// <param name="menuId">菜单编号</param>
        /// <returns>true成功，false失败</returns>
        public bool DeleteNavMenu(int menuId)
        {
            bool success = false;
            string sql = "DELETE FROM [NavMenu] WHERE [MenuId] = @MenuId";
            // 同时将父菜单编号为此编号的菜单的编号设为0
            string resetChildMenusSql = "UPDATE [NavMenu] SET [ParentMenuId] = 0 WHERE [ParentMenuId] = @MenuId";
            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                // One @MenuId parameter serves both the delete and the child reset.
                query.CreateParameter<int>("@MenuId", menuId, DbType.Int32);
                // The result reflects only this DELETE.
                success = 0 < query.ExecuteNonQuery(sql);
                // Runs even when the delete matched nothing, and its count is ignored. Only direct
                // children are reset; their own children keep their ParentMenuId. e.g. deleting
                // menu 5 turns every row with ParentMenuId 5 into ParentMenuId 0.
                query.ExecuteNonQuery(resetChildMenusSql);
            }

            return success;
        }

        /// <summary>
        /// 获取一条菜单记录
        /// </summary>
        /// <param name="menuId">菜单编号</param>
        /// <returns>NavMenu</returns>
        public NavMenu GetNavMenu(int menuId)
        {
            NavMenu menu = null;

            string sql = "SELECT * FROM [NavMenu] WHERE [MenuId] = @MenuId LIMIT 1";
            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                query.CreateParameter<int>("@MenuId", menuId, DbType.Int32);

                using (XSQLiteDbReader reader = query.ExecuteReader(sql))
                {
                    if (reader.Next)
                    {
                        // Stays null when no row has this id.
                        menu = new NavMenu(reader);
                    }
                }
            }

            return menu;
        }

        /// <summary>
        /// 获取所有菜单列表
        /// </summary>
        /// <returns>所有菜单列表</returns>
        public List<NavMenu> GetAllNavMenuList()
        {
            List<NavMenu> menuList = new List<NavMenu>();

            // The list is flat and ordered by SortOrder alone; ParentMenuId and Position play no
            // part in the ordering, so any parent and child structure has to be built from it
            // afterwards.
            string sql = "SELECT * FROM [NavMenu] ORDER BY [SortOrder] ASC";
            using (SQLiteQuery query = new SQLiteQuery(Config.SQLITE_CONNECTION_STRING))
            {
                using (XSQLiteDbReader reader = query.ExecuteReader(sql))
                {
                    while (reader.Next)
                    {
                        NavMenu menu = new NavMenu(reader);
                        menuList.Add(menu);
                    }
                }
            }

            return menuList;
        }

        #endregion 菜单
    }
}
