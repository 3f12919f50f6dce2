/*
 * Declares storage for typed site settings, billboard slides and navigation menus. GetSetting and
 * SaveSetting accept any Setting subclass that has a parameterless constructor. The new()
 * constraint requires that constructor so that an instance can be created when reading.
 */
using System.Collections.Generic;

using BizPortal.Entity;

namespace BizPortal.IDAL
{
    /// <summary>
    /// Setting, lantern slide and navigation menu data access
    /// </summary>
    public interface ISettingDao
    {
        T GetSetting<T>() where T : Setting, new();

        bool SaveSetting<T>(T setting) where T : Setting, new();

        int AddLanternSlide(LanternSlide slider);

        int UpdateLanternSlide(LanternSlide slider);

        bool DeleteLanternSlide(int sliderId);

        LanternSlide GetLanternSlide(int sliderId);

        List<LanternSlide> GetAllLanternSlideList();

        int AddNavMenu(NavMenu menu);

        int UpdateNavMenu(NavMenu menu);

        bool DeleteNavMenu(int menuId);

        NavMenu GetNavMenu(int menuId);

        List<NavMenu> GetAllNavMenuList();
    }
}
