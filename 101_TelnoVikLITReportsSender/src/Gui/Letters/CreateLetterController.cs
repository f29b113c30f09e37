/*
 * Builds the letter-composition dialog and later turns its filled fields into letter data. Create
 * opens a blank dialog when no parent letter was given, otherwise a reply prefilled from that
 * parent. GetLetterData then reads that dialog back, using the same parent letter and reply mode
 * fixed in the constructor. The recipient's contact type decides whether PFR or FNS letter data is
 * produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter.PfrLetter;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Tools.Exceptions;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public class CreateLetterController
    {
        public CreateLetterController(
            [NotNull] IRecipientFinder recipientFinder,
            [NotNull] ILetterContactUtility letterContactUtility,
            [NotNull] IAddressBookControllerFactory addressBookControllerFactory,
            [CanBeNull] ILetterDCBase parentDC,
            ReplyMode replyMode)
        {
            this.recipientFinder = recipientFinder;
            this.letterContactUtility = letterContactUtility;
            this.addressBookControllerFactory = addressBookControllerFactory;
            this.parentDC = parentDC;
            this.replyMode = replyMode;
        }

        public CreateLetterDialog Create(List<IOrganization> senders)
        {
            if (parentDC != null)
                return CreateReplyTo(senders);

            return CreateSimple(senders);
        }

        /// <summary>
        /// Throws InvalidOperationException when From or To is empty, before any letter data is
        /// built. In RetroconversionEmpty mode the category stays null even for a reply.
        /// </summary>
        public LetterData GetLetterData(CreateLetterDialog dialog)
        {
            Guid? parentDcId = parentDC==null ? null :(Guid?)parentDC.Id;
            String category = null;
            if (replyMode != ReplyMode.RetroconversionEmpty)
            {
                category = parentDC == null ? null : parentDC.LetterDocument.Category;
            }
            var attachments = dialog.GetAttachments();
            var sender = dialog.From;
            if (sender == null)
                throw new InvalidOperationException("Не заполнено поле 'От'.");
            var to = dialog.To;
            if (to == null)
                throw new InvalidOperationException("Не заполнено поле 'Кому'.");
            // A PFR recipient yields PfrLetterData with category and registration number. Any
            // other contact type yields FnsLetterData, which carries neither.
            var toContactType = LetterContactTypeDetector.DetectType(to.ContactId);
            if (toContactType == LetterContactType.Pfr)
                return new PfrLetterData(to, parentDcId, dialog.Topic, category, dialog.Content, attachments, sender, dialog.RegNumber);
            return new FnsLetterData(null, to, parentDcId, dialog.Topic, dialog.Content, attachments, sender);
        }

        private CreateLetterDialog CreateSimple([NotNull] List<IOrganization> senders)
        {
            return new CreateLetterDialog(recipientFinder, addressBookControllerFactory) {Organizations = senders};
        }

        private CreateLetterDialog CreateReplyTo([NotNull] List<IOrganization> senders)
        {
            // Create routes here only when parentDC is set, so this guard fires only on a direct
            // call without a parent.
            if(parentDC==null)
                throw new FieldIsNullException("parentDC");
            // When the parent letter has an account organization, that single organization
            // replaces the offered senders.
            var organizations = parentDC.AccountOrganization == null
                ? senders
                : new List<IOrganization>
                    {
                        parentDC.AccountOrganization
                    };
            var attachments = new List<IFileDocumentProxy>();
            // Only Retroconversion copies the parent's attachments, each under a new Guid with its
            // content and file name. Other modes start with none.
            if (replyMode == ReplyMode.Retroconversion)
                attachments.AddRange(parentDC.Attachments
                    .Select(
                        attachment =>
                            DocumentProxyFactory.Create(Guid.NewGuid(), attachment.GetContent(), attachment.FileName)));
            var replyToHelper = new LetterReplyToHelper(letterContactUtility);
            // From and To controls are disabled so the reply keeps the parent's organization and
            // the contact derived from it.
            var dialog = new CreateLetterDialog(recipientFinder, addressBookControllerFactory)
                {
                    Topic = replyToHelper.GetTopic(parentDC),
                    Organizations = organizations,
                    FromEnabled = false,
                    To = replyToHelper.GetContactTo(parentDC),
                    ToButtonEnabled = false
                };
            var pfrParentDC = parentDC as PfrLetterDC;
            if(pfrParentDC != null)
            {
                string regNumber = pfrParentDC.PfrRegistrationNumber;
                // The registration number is copied only from PFR parents and only when non-empty.
                if (!string.IsNullOrEmpty(regNumber))
                {
                    dialog.RegNumber = regNumber;
                }
            }
            dialog.AddAttachments(attachments);
            return dialog;
        }

        private readonly IRecipientFinder recipientFinder;
        private readonly ILetterContactUtility letterContactUtility;
        private readonly IAddressBookControllerFactory addressBookControllerFactory;
        private readonly ILetterDCBase parentDC;
        private readonly ReplyMode replyMode;
    }
}
