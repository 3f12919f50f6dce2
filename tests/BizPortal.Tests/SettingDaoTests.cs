/*
 * Exercises settings storage. A typed setting subclass is saved by name and read back by type, and
 * saving the same name again replaces the stored row. Lantern slides and navigation menus are
 * added, updated, deleted and listed in SortOrder. When a parent menu is deleted, its child is
 * left with no parent.
 */
using System.Linq;

using BizPortal.Entity;
using BizPortal.SQLiteDAL;

using Xunit;

namespace BizPortal.Tests
{
    public class SettingDaoTests : DatabaseTest
    {
        private readonly SettingDao settingDao = new SettingDao();

        /// <summary>
        /// A setting type with its own properties, which GetSetting reads back by type.
        /// </summary>
        public class SiteSetting : Setting
        {
            public string Title { get; set; }

            public int PageSize { get; set; }
        }

        [Fact]
        public void TypedSettingIsSavedAndReadBack()
        {
            // Nothing has been saved for this type yet, so null comes back.
            Assert.Null(settingDao.GetSetting<SiteSetting>());

            Assert.True(settingDao.SaveSetting(new SiteSetting { Name = "site", Title = "Tea house", PageSize = 20 }));
            // Saving the same name again replaces the first save, leaving one row, as the count
            // below shows.
            Assert.True(settingDao.SaveSetting(new SiteSetting { Name = "site", Title = "Tea shop", PageSize = 30 }));

            SiteSetting setting = settingDao.GetSetting<SiteSetting>();
            Assert.Equal("Tea shop", setting.Title);
            Assert.Equal(30, setting.PageSize);
            // Lookup goes by type, and nothing was saved as a plain Setting.
            Assert.Null(settingDao.GetSetting<Setting>());
            Assert.Equal(1, Scalar<int>("SELECT COUNT(*) FROM [Setting]"));
        }

        [Fact]
        public void LanternSlidesAreKeptInSortOrder()
        {
            int spring = settingDao.AddLanternSlide(new LanternSlide { Name = "spring", Title = "Spring", Link = "/spring", Url = "static/lantern_slide/a.png", SortOrder = 2 });
            int summer = settingDao.AddLanternSlide(new LanternSlide { Name = "summer", Title = "Summer", SortOrder = 1 });
            int autumn = settingDao.AddLanternSlide(new LanternSlide { Name = "autumn", Title = "Autumn", SortOrder = 3 });

            LanternSlide slide = settingDao.GetLanternSlide(spring);
            Assert.Equal("static/lantern_slide/a.png", slide.Url);
            slide.Title = "Early spring";
            slide.SortOrder = 0;
            // UpdateLanternSlide returns the slide id; lowering SortOrder to 0 moves this slide
            // ahead of summer (1).
            Assert.Equal(spring, settingDao.UpdateLanternSlide(slide));
            Assert.True(settingDao.DeleteLanternSlide(autumn));
            // Delete reports true when a row went and false when the id is already gone.
            Assert.False(settingDao.DeleteLanternSlide(autumn));

            Assert.Equal(new[] { "Early spring", "Summer" }, settingDao.GetAllLanternSlideList().Select(s => s.Title));
            Assert.Null(settingDao.GetLanternSlide(autumn));
            Assert.Equal(summer, settingDao.GetAllLanternSlideList()[1].SlideId);
        }

        [Fact]
        public void NavMenusAreKeptInSortOrderAndChildrenMoveUpOnDelete()
        {
            int shop = settingDao.AddNavMenu(new NavMenu { Name = "shop", Title = "Shop", Link = "/shop", Position = 1, SortOrder = 2 });
            int tea = settingDao.AddNavMenu(new NavMenu { Name = "tea", Title = "Tea", ParentMenuId = shop, Position = 1, SortOrder = 3 });
            int home = settingDao.AddNavMenu(new NavMenu { Name = "home", Title = "Home", Position = 2, SortOrder = 1 });

            NavMenu menu = settingDao.GetNavMenu(home);
            Assert.Equal(2, menu.Position);
            menu.Title = "Start";
            menu.SortOrder = 4;
            Assert.Equal(home, settingDao.UpdateNavMenu(menu));
            // Menus come back by SortOrder: Shop (2), Tea (3), then the renamed Home (4), which
            // its update moved from first to last.
            Assert.Equal(new[] { "Shop", "Tea", "Start" }, settingDao.GetAllNavMenuList().Select(m => m.Title));

            Assert.True(settingDao.DeleteNavMenu(shop));
            Assert.Null(settingDao.GetNavMenu(shop));
            // The deleted menu's child remains and its ParentMenuId becomes 0.
            Assert.Equal(0, settingDao.GetNavMenu(tea).ParentMenuId);
        }
    }
}
