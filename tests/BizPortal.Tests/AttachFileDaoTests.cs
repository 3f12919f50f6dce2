/*
 * Exercises AttachFileDao's two stores. Temp files are keyed by account and type. Attachments stay
 * temporary while their target id is 0 and are later moved onto a target. Each test writes through
 * the DAO, then checks reads, deletes and renames, including what these return for rows that are
 * gone.
 */
using System.Linq;

using BizPortal.Common;
using BizPortal.Entity;
using BizPortal.SQLiteDAL;

using Xunit;

namespace BizPortal.Tests
{
    public class AttachFileDaoTests : DatabaseTest
    {
        private readonly AttachFileDao attachFileDao = new AttachFileDao();

        private int insertAttachFile(string name, string account, AttachBelongTypes belongType, int targetId = 0)
        {
            // MD5, size and extension are fixed. The default targetId of 0 makes the attachment
            // temporary.
            return attachFileDao.InsertAttachFile(new AttachFile { MD5 = "md5", Size = 10, FileExt = ".pdf", Name = name, Path = "static/product_attach/" + name, BelongType = belongType, TargetId = targetId, Account = account });
        }

        [Fact]
        public void TempFilesAreKeptByAccountAndType()
        {
            // AddTempFile returns the number of rows written, here 1.
            Assert.Equal(1, attachFileDao.AddTempFile(new TempFile { Type = TempFileTypes.ProductThumbImage, Account = "ann", Path = "static/product_thumb/a.png" }));
            attachFileDao.AddTempFile(new TempFile { Type = TempFileTypes.ProductLogoImage, Account = "ann", Path = "static/product_logo/b.png" });

            TempFile tempFile = attachFileDao.GetTempFile("ann", TempFileTypes.ProductLogoImage);
            Assert.Equal("static/product_logo/b.png", tempFile.Path);
            Assert.Equal(TempFileTypes.ProductLogoImage, tempFile.Type);
            // Another account does not see ann's temp files.
            Assert.Null(attachFileDao.GetTempFile("bob", TempFileTypes.ProductLogoImage));

            // Only the given type is deleted; ann's logo file remains.
            Assert.Equal(1, attachFileDao.DeleteTempFile("ann", TempFileTypes.ProductThumbImage));
            Assert.Null(attachFileDao.GetTempFile("ann", TempFileTypes.ProductThumbImage));
            Assert.NotNull(attachFileDao.GetTempFile("ann", TempFileTypes.ProductLogoImage));
        }

        [Fact]
        public void TemporaryAttachmentsMoveOntoTheirTarget()
        {
            int manual = insertAttachFile("manual.pdf", "ann", AttachBelongTypes.Product);
            int sheet = insertAttachFile("sheet.pdf", "ann", AttachBelongTypes.Product);
            insertAttachFile("other.pdf", "bob", AttachBelongTypes.Product);
            insertAttachFile("topic.pdf", "ann", AttachBelongTypes.Topic);
            insertAttachFile("kept.pdf", "ann", AttachBelongTypes.Product, 4);

            // Only ann's product attachments without a target are temporary. other.pdf belongs to
            // bob, topic.pdf has another belong type, and kept.pdf already has target 4.
            Assert.Equal(new[] { "manual.pdf", "sheet.pdf" }, attachFileDao.GetTempAttachFileList("ann", AttachBelongTypes.Product).Select(a => a.Name));
            Assert.Equal(new[] { manual, sheet }, attachFileDao.GetTempAttachFileIdList("ann", AttachBelongTypes.Product));

            // Returns the number of attachments moved. After this, none of ann's product
            // attachments are temporary.
            Assert.Equal(2, attachFileDao.SetTempAttachFilesToTarget(new[] { manual, sheet }, AttachBelongTypes.Product, 7));
            Assert.Empty(attachFileDao.GetTempAttachFileIdList("ann", AttachBelongTypes.Product));
            Assert.True(attachFileDao.RenameAttachFile(manual, "guide.pdf"));
            Assert.Equal(new[] { "guide.pdf", "sheet.pdf" }, attachFileDao.GetAttachFileList(AttachBelongTypes.Product, 7).Select(a => a.Name));

            AttachFile attachFile = attachFileDao.GetAttachFile(sheet);
            Assert.Equal(AttachBelongTypes.Product, attachFile.BelongType);
            Assert.Equal(7, attachFile.TargetId);
            Assert.Equal(1, attachFileDao.DeleteAttachFile(sheet));
            Assert.Null(attachFileDao.GetAttachFile(sheet));
            // Renaming a deleted id returns false rather than throwing.
            Assert.False(attachFileDao.RenameAttachFile(sheet, "gone.pdf"));
        }
    }
}
