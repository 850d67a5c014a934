/*
 * Builds a Simple MAPI message in unmanaged memory and passes it to MAPISendMail. The recipient
 * string is split into addresses, the attachment paths become file descriptors, and Allocate
 * copies each array into one HGlobal block recorded in a shared list. The finally block walks that
 * list and frees everything, even if the call throws. Send only forwards to SendMAPI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using DevExpress.XtraPrinting;

namespace Alvilia.Win
{
    /// <summary>
    /// Hands an e-mail with attachments to the system's default mail client through Simple MAPI (used when
    /// the program's e-mail client is not Outlook). The client opens the message for the user to check and
    /// send; <see cref="error"/> keeps the MAPI result of the last call (0 when it succeeded).
    /// </summary>
    public class MyEmailSender
    {
        /// <summary>
        /// Combined in the call as 0x1 | 0x8 = 0x9, which lets the client show its logon UI and a
        /// message dialog instead of sending silently.
        /// </summary>
        private const int MAPI_LOGON_UI = 0x00000001;
        private const int MAPI_DIALOG = 0x00000008;
        private const int MAPI_TO = 1;

        /// <summary>The MAPI result of the last call; 0 is success.</summary>
        public int error;

        /// <summary>Opens a new message with the attachments in the default mail client.</summary>
        public void Send(string[] attachments, EmailOptions options)
        {
            SendMAPI(attachments, options);
        }

        /// <summary>Opens a new message with the subject, body, recipients and attachments in the default mail client.</summary>
        public void SendMAPI(string[] attachments, EmailOptions options)
        {
            // Both ';' and ',' separate addresses, and blanks are dropped, so "a; b,," gives two
            // recipients, each with an "SMTP:" prefix. A null options object gives no recipients
            // and an empty subject and body.
            var recipients = (options?.RecipientAddress ?? "")
                .Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Trim())
                .Where(x => x.Length > 0)
                .ToList();
            var files = (attachments ?? new string[0]).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();

            var allocated = new List<(IntPtr block, int count, Type type)>();
            try
            {
                var message = new MapiMessage
                {
                    subject = options?.Subject ?? "",
                    noteText = options?.Body ?? "",
                    recipCount = recipients.Count,
                    recips = Allocate(recipients.Select(x => new MapiRecipDesc { recipClass = MAPI_TO, name = x, address = "SMTP:" + x }).ToList(), allocated),
                    fileCount = files.Count,
                    files = Allocate(files.Select(x => new MapiFileDesc { position = -1, path = x, name = System.IO.Path.GetFileName(x) }).ToList(), allocated)
                };
                // error is assigned only when the call returns; if it throws, error keeps the
                // previous result.
                error = MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MAPI_LOGON_UI | MAPI_DIALOG, 0);
            }
            finally
            {
                // StructureToPtr copied each string field into unmanaged memory, so
                // DestroyStructure frees those copies for every element before the block itself is
                // freed.
                foreach (var (block, count, type) in allocated)
                {
                    int size = Marshal.SizeOf(type);
                    for (int i = 0; i < count; i++)
                    {
                        Marshal.DestroyStructure(new IntPtr(block.ToInt64() + i * size), type);
                    }
                    Marshal.FreeHGlobal(block);
                }
            }
        }

        private static IntPtr Allocate<T>(List<T> items, List<(IntPtr block, int count, Type type)> allocated)
        {
            // An empty list gives a null pointer and records nothing, which matches the zero count
            // set in the message.
            if (items.Count == 0)
            {
                return IntPtr.Zero;
            }

            int size = Marshal.SizeOf(typeof(T));
            // One contiguous block holds the elements back to back at size-byte steps, the array
            // layout MAPI reads through the pointer; for example, three recipients take 3 * size
            // bytes.
            IntPtr block = Marshal.AllocHGlobal(size * items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                // false, because the memory is freshly allocated and holds no earlier structure to
                // free.
                Marshal.StructureToPtr(items[i], new IntPtr(block.ToInt64() + i * size), false);
            }
            allocated.Add((block, items.Count, typeof(T)));

            return block;
        }

        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);

        /// <summary>
        /// The sequential field order and types follow the Simple MAPI structure, so changing them
        /// breaks the marshalled layout; as a class it reaches MAPISendMail as a pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int reserved;
            public string subject;
            public string noteText;
            public string messageType;
            public string dateReceived;
            public string conversationID;
            public int flags;
            public IntPtr originator;
            public int recipCount;
            public IntPtr recips;
            public int fileCount;
            public IntPtr files;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiRecipDesc
        {
            public int reserved;
            public int recipClass;
            public string name;
            public string address;
            public int eIDSize;
            public IntPtr entryID;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiFileDesc
        {
            public int reserved;
            public int flags;
            /// <summary>
            /// -1 keeps the attachment from being placed at a position inside the body text.
            /// </summary>
            public int position;
            public string path;
            public string name;
            public IntPtr type;
        }
    }
}
