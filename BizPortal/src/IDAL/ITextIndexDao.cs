using BizPortal.Entity;

namespace BizPortal.IDAL
{
    /// <summary>
    /// Text index log data access
    /// </summary>
    public interface ITextIndexDao
    {
        int UpdateTextIndexLog(Product product);

        int UpdateTextIndexLog(Article article);

        int DeleteProductTextIndexLog(int productId);

        int DeleteArticleTextIndexLog(int articleId);
    }
}
