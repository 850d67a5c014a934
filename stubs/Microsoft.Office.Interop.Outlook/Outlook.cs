// Stand-in for Microsoft.Office.Interop.Outlook (Outlook's COM interop; Office isn't served and no Outlook is
// installed here). Starting Outlook fails as it does where the Outlook COM class isn't registered: a
// COMException with REGDB_E_CLASSNOTREG. The item, folder and namespace types exist for the callers' code;
// without an Outlook application none of them is ever handed out.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType
    {
        olMailItem = 0,
        olAppointmentItem = 1,
        olContactItem = 2,
        olTaskItem = 3
    }

    public enum OlDefaultFolders
    {
        olFolderSentMail = 5,
        olFolderInbox = 6,
        olFolderCalendar = 9,
        olFolderContacts = 10,
        olFolderNotes = 12,
        olFolderTasks = 13
    }

    public enum OlImportance
    {
        olImportanceLow = 0,
        olImportanceNormal = 1,
        olImportanceHigh = 2
    }

    public enum OlSensitivity
    {
        olNormal = 0,
        olPrivate = 2
    }

    public enum OlBodyFormat
    {
        olFormatPlain = 1,
        olFormatHTML = 2
    }

    public enum OlAttachmentType
    {
        olByValue = 1
    }

    /// <summary>The Outlook application; <c>new Application()</c> starts it through <see cref="ApplicationClass"/>.</summary>
    [ComImport, Guid("20a34219-628d-47dd-9645-03b63fb4c0f7"), CoClass(typeof(ApplicationClass))]
    public interface Application
    {
        string ProductCode { get; }
        string Version { get; }
        NameSpace GetNamespace(string type);
        object CreateItem(OlItemType itemType);
    }

    /// <summary>Starts Outlook; here no Outlook is registered, so it fails as COM does then.</summary>
    public class ApplicationClass : Application
    {
        private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

        public ApplicationClass()
        {
            throw new COMException("Outlook.Application is not registered (no Microsoft Outlook is installed).", REGDB_E_CLASSNOTREG);
        }

        /// <summary>
        /// The real class gives Outlook's product code and version, a working namespace and new
        /// items; here each member returns null, though no instance is built anyway, since the
        /// constructor always throws.
        /// </summary>
        public string ProductCode => null;
        public string Version => null;
        public NameSpace GetNamespace(string type) => null;
        public object CreateItem(OlItemType itemType) => null;
    }

    public interface NameSpace
    {
        Application Application { get; }
        Folders Folders { get; }
        void Logon(object profile, object password, object showDialog, object newSession);
        void Logoff();
        MAPIFolder GetDefaultFolder(OlDefaultFolders folderType);
        MAPIFolder GetFolderFromID(string entryIDFolder, object entryIDStore);
        object GetItemFromID(string entryIDItem, object entryIDStore);
    }

    public interface Folders : IEnumerable
    {
    }

    public interface MAPIFolder
    {
        string Name { get; }
        string EntryID { get; }
        string StoreID { get; }
        OlItemType DefaultItemType { get; }
        Folders Folders { get; }
        Items Items { get; }
    }

    public interface Items : IEnumerable
    {
        Items Restrict(string filter);
        object Add(object type = null);
    }

    public interface MailItem
    {
        string EntryID { get; }
        string Subject { get; set; }
        string Body { get; set; }
        string HTMLBody { get; set; }
        OlBodyFormat BodyFormat { get; set; }
        string To { get; set; }
        string SenderEmailAddress { get; }
        string ReplyRecipientNames { get; }
        DateTime CreationTime { get; }
        DateTime ReceivedTime { get; }
        DateTime LastModificationTime { get; }
        Recipients Recipients { get; }
        Attachments Attachments { get; }
        void Display(object modal = null);
        void Send();
    }

    public interface AppointmentItem
    {
        string EntryID { get; }
        string Subject { get; set; }
        string Body { get; set; }
        DateTime Start { get; set; }
        DateTime End { get; set; }
        bool AllDayEvent { get; set; }
        bool IsRecurring { get; }
        OlImportance Importance { get; set; }
        OlSensitivity Sensitivity { get; set; }
        DateTime CreationTime { get; }
        DateTime LastModificationTime { get; }
        void Save();
    }

    public interface Recipients : IEnumerable
    {
        int Count { get; }
        Recipient this[object index] { get; }
        Recipient Add(string name);
        bool ResolveAll();
    }

    public interface Recipient
    {
        string Name { get; }
        string Address { get; }
        bool Resolved { get; }
    }

    public interface Attachments : IEnumerable
    {
        int Count { get; }
        Attachment Add(object source, object type, object position, object displayName);
    }

    public interface Attachment
    {
        string FileName { get; }
        void SaveAsFile(string path);
    }
}
