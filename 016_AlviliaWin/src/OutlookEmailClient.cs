/*
 * Creates an Outlook e-mail through COM interop and either sends it or shows it to the user.
 * SendOrDisplay first checks the Outlook environment and requires an STA thread. It then builds
 * the message (subject, body, recipients, attachments), resolves the recipients and finally sends
 * or displays. Every failure reaches the caller as an OutlookIntegrationException with a failure
 * kind and an inner technical exception that names the step in progress. The COM objects are
 * released with FinalReleaseComObject, each recipient and attachment right after use and the main
 * objects in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Alvilia.Komunikace.Core;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Alvilia.Win
{
    /// <summary>
    /// Carries a FailureKind so callers can tell failures apart; because it derives from
    /// AXValidationException, SendOrDisplay's first catch rethrows it unchanged instead of wrapping
    /// it again.
    /// </summary>
    sealed class OutlookIntegrationException : Torravio.Framework.AXValidationException
    {
        internal OutlookIntegrationException(
            string message,
            OutlookComFailureKind failureKind,
            Exception innerException)
            : base(message, innerException)
        {
            FailureKind = failureKind;
        }

        internal OutlookComFailureKind FailureKind { get; }
    }

    static class OutlookEmailClient
    {
        /// <summary>
        /// When send is true the message goes out at once; otherwise it is shown, with modal passed
        /// to Display, and attachmentPaths may be null.
        /// </summary>
        internal static void SendOrDisplay(
            string subject,
            string body,
            IEnumerable<string> recipients,
            IEnumerable<string> attachmentPaths,
            bool send,
            bool modal,
            bool bodyIsHtml = true)
        {
            var environment = OutlookComDiagnostics.InspectEnvironment();
            var environmentProblem = OutlookComDiagnostics.GetAvailabilityProblem(environment);
            // Any availability problem is reported as NotRegistered, before any COM object exists.
            if (environmentProblem != null)
            {
                throw new OutlookIntegrationException(
                    environmentProblem,
                    OutlookComFailureKind.NotRegistered,
                    OutlookComDiagnostics.CreateTechnicalException(null, "kontrola dostupnosti", environment));
            }

            // Outlook's COM objects are used only from an STA thread, so calls from a worker or
            // MTA thread are rejected before Outlook is started.
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
            {
                throw new OutlookIntegrationException(
                    "Microsoft Outlook nelze otevřít mimo hlavní okno APLEXu.",
                    OutlookComFailureKind.Unexpected,
                    OutlookComDiagnostics.CreateTechnicalException(null, "kontrola STA vlákna", environment));
            }

            // These start as null so that the finally block releases only the objects that were
            // actually obtained before a failure.
            Outlook.Application application = null;
            Outlook.MailItem mailItem = null;
            Outlook.Recipients mailRecipients = null;
            Outlook.Attachments mailAttachments = null;
            // currentStep is moved forward before each phase, so the technical exception names the
            // step that failed.
            var currentStep = "spuštění Outlooku";
            // Classify receives this flag so that an error after the window began to open is
            // judged differently from one before it.
            var displayStarted = false;

            try
            {
                application = new Outlook.Application();
                currentStep = "vytvoření e-mailu";
                mailItem = (Outlook.MailItem)application.CreateItem(Outlook.OlItemType.olMailItem);
                mailItem.Subject = subject;
                if (bodyIsHtml)
                {
                    mailItem.BodyFormat = Outlook.OlBodyFormat.olFormatHTML;
                    mailItem.HTMLBody = body;
                }
                else
                {
                    mailItem.BodyFormat = Outlook.OlBodyFormat.olFormatPlain;
                    mailItem.Body = body;
                }

                // The collection is kept in a variable so it can be released; each Recipient
                // returned by Add is released at once, because only the collection is needed
                // afterwards.
                mailRecipients = mailItem.Recipients;
                foreach (var recipient in OutlookRecipientAddresses.Split(recipients))
                {
                    Outlook.Recipient mailRecipient = null;
                    try
                    {
                        mailRecipient = mailRecipients.Add(recipient);
                    }
                    finally
                    {
                        ReleaseComObject(mailRecipient);
                    }
                }

                currentStep = "rozpoznání příjemců";
                // Resolution runs before the attachments are added, but its result is acted on
                // only after the message is complete.
                var unresolvedRecipients = ResolveRecipients(mailRecipients);

                currentStep = "vložení příloh";
                mailAttachments = mailItem.Attachments;
                if (attachmentPaths != null)
                {
                    foreach (var attachmentPath in attachmentPaths)
                    {
                        // Blank paths are skipped silently, while a path that Add cannot use
                        // throws and is classified in the general catch.
                        if (string.IsNullOrWhiteSpace(attachmentPath))
                        {
                            continue;
                        }

                        Outlook.Attachment mailAttachment = null;
                        try
                        {
                            mailAttachment = mailAttachments.Add(
                                attachmentPath,
                                Outlook.OlAttachmentType.olByValue,
                                Type.Missing,
                                Type.Missing);
                        }
                        finally
                        {
                            ReleaseComObject(mailAttachment);
                        }
                    }
                }

                if (send)
                {
                    // With even one unresolved recipient nothing is sent.
                    if (unresolvedRecipients != null)
                    {
                        throw new OutlookIntegrationException(
                            $"Microsoft Outlook nerozpoznal příjemce: {unresolvedRecipients}. E-mail nebyl odeslán, zkontrolujte e-mailové adresy a opakujte akci.",
                            OutlookComFailureKind.Unexpected,
                            OutlookComDiagnostics.CreateTechnicalException(null, "rozpoznání příjemců", environment));
                    }

                    currentStep = "odeslání e-mailu";
                    mailItem.Send();
                }
                else
                {
                    currentStep = "zobrazení e-mailu";
                    // Set before Display, so an exception raised inside Display already counts as
                    // happening after display started.
                    displayStarted = true;
                    mailItem.Display(modal);
                    // In display mode the message is already open when this throws, so the user
                    // can correct the addresses there.
                    if (unresolvedRecipients != null)
                    {
                        throw new OutlookIntegrationException(
                            $"Microsoft Outlook nerozpoznal příjemce: {unresolvedRecipients}. Zpráva zůstala otevřená v Outlooku, opravte adresy před odesláním.",
                            OutlookComFailureKind.Unexpected,
                            OutlookComDiagnostics.CreateTechnicalException(null, "rozpoznání příjemců", environment));
                    }
                }
            }
            catch (Torravio.Framework.AXValidationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception is mapped to a failure kind and the user message for that
                // kind.
                var failureKind = OutlookComDiagnostics.Classify(ex, displayStarted);
                throw new OutlookIntegrationException(
                    OutlookComDiagnostics.GetUserMessage(failureKind),
                    failureKind,
                    OutlookComDiagnostics.CreateTechnicalException(ex, currentStep, environment));
            }
            finally
            {
                // Released in the reverse order from creation.
                ReleaseComObject(mailAttachments);
                ReleaseComObject(mailRecipients);
                ReleaseComObject(mailItem);
                ReleaseComObject(application);
            }
        }

        /// <summary>
        /// Returns null when there is nothing to report (an empty collection, or ResolveAll
        /// succeeded); otherwise it returns the unresolved names joined with "; ", for example "a;
        /// b".
        /// </summary>
        private static string ResolveRecipients(Outlook.Recipients recipients)
        {
            if (recipients == null || recipients.Count == 0)
            {
                return null;
            }

            if (recipients.ResolveAll())
            {
                return null;
            }

            var unresolvedRecipients = new List<string>();
            // Outlook collections are 1-based, so the index runs from 1 to Count inclusive.
            for (var recipientIndex = 1; recipientIndex <= recipients.Count; recipientIndex++)
            {
                Outlook.Recipient recipient = null;
                try
                {
                    recipient = recipients[recipientIndex];
                    if (!recipient.Resolved)
                    {
                        unresolvedRecipients.Add(recipient.Name);
                    }
                }
                finally
                {
                    ReleaseComObject(recipient);
                }
            }

            return unresolvedRecipients.Count == 0
                ? null
                : string.Join("; ", unresolvedRecipients);
        }

        /// <summary>
        /// Null and non-COM values are ignored; for a COM object FinalReleaseComObject drops all
        /// runtime references at once rather than one.
        /// </summary>
        private static void ReleaseComObject(object value)
        {
            if (value != null && Marshal.IsComObject(value))
            {
                Marshal.FinalReleaseComObject(value);
            }
        }
    }
}
