/*
 * Declares storage for uploaded files. It keeps a single temporary file per account and
 * TempFileTypes, plus attachment rows that can be listed as temporary per account and belong type.
 * SetTempAttachFilesToTarget later binds those rows to a target id.
 */
using System.Collections.Generic;

using BizPortal.Common;
using BizPortal.Entity;

namespace BizPortal.IDAL
{
    /// <summary>
    /// Attachment and temporary file data access
    /// </summary>
    public interface IAttachFileDao
    {
        int AddTempFile(TempFile tempFile);

        int DeleteTempFile(string account, TempFileTypes type);

        TempFile GetTempFile(string account, TempFileTypes type);

        int InsertAttachFile(AttachFile attachFile);

        bool RenameAttachFile(int attachId, string attachName);

        int DeleteAttachFile(int attachFileId);

        int SetTempAttachFilesToTarget(IEnumerable<int> attachFileIds, AttachBelongTypes type, int targetId);

        AttachFile GetAttachFile(int attachFileId);

        List<AttachFile> GetAttachFileList(AttachBelongTypes type, int targetId);

        List<AttachFile> GetTempAttachFileList(string account, AttachBelongTypes type);

        List<int> GetTempAttachFileIdList(string account, AttachBelongTypes type);
    }
}
