using BizPortal.Entity;

namespace BizPortal.IDAL
{
    /// <summary>
    /// Site statistics data access
    /// </summary>
    public interface ISiteInfoDao
    {
        SiteInfo GetSiteInfo();
    }
}
