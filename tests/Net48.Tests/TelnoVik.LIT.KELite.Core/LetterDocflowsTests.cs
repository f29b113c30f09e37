/*
 * Tests letter docflows to pension fund and tax offices through the core, on the shared docflow
 * test base. The first test creates an outgoing pension fund letter with an attachment and marks
 * it sent by adding a confirmation document. It then stores an incoming answer linked to that
 * letter, replies to the answer with its attachments, and lists all three letters through the
 * letter descriptor factory. The second test reads a stored incoming letter with its
 * acknowledgement, then answers an incoming tax office letter whose sender was put in the address
 * book. The two helpers look up the head organization of a saved account and commit a docflow
 * built by hand.
 */
using System;
using System.Linq;
using System.Text;
using KE.API.Contacts.Model;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter.PfrLetter;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Letter;
using Xunit;
using CoreFile = TelnoVik.LIT.Core.File;

namespace Tests.KELiteCore
{
    /// <summary>Letters to and from the offices of the pension fund and the tax service, through the core.</summary>
    public class LetterDocflowsTests : DocflowsCoreTestBase
    {
        /// <summary>
        /// Matches by Id among the active accounts. Single throws unless exactly one account
        /// matches.
        /// </summary>
        private IOrganization Organization(Account account) => Core.AccountCore.GetActiveAccounts().Single(a => a.Id == account.Id).GetHeadOrganization();

        /// <summary>
        /// Commits the docflow in its own session and returns the same instance, so a test can
        /// build, save and keep it in one expression.
        /// </summary>
        private T Save<T>(T dc) where T : DC
        {
            using (var session = container.Get<ISessionContainerFactory>().GetSessionCommitedContainer())
                session.Get<INHibernateService>().SaveOrUpdate(dc);
            return dc;
        }

        [Fact]
        public void LetterWithAttachmentsIsWrittenSentAndItsReplyGoesWhereTheLetterCameFrom()
        {
            // The registration number given to the account is the one the new letter reports as
            // PfrRegistrationNumber below.
            var sender = Organization(SaveAccount("7701234567", "087-101-000001"));
            var letterCore = Core.GetDCCore<LetterCore>();
            // The id "087-101" is detected as a pension fund contact, while the tax office's
            // "7701" in the second test is detected as Fns.
            var office = new LetterContact("087-101", "УПФР в г. Москве", ContactCapability.Enabled);
            Assert.Equal(LetterContactType.Pfr, LetterContactTypeDetector.DetectType(office.ContactId));
            var scan = DocumentProxyFactory.Create(new CoreFile(WriteFile("scan.pdf", "%PDF-1.4 скан", Encoding.UTF8)));

            // The second argument is the parent docflow's Id. It is null for a new letter, and the
            // reply below passes the incoming letter's Id and gets it back as ParentDCId.
            var letter = (IPfrLetterDC)letterCore.CreateDC(new PfrLetterData(office, null, "Сверка стажа", "Стаж", "Прошу провести сверку", new[] {scan}, sender, null));

            // A letter created by the user goes to the office, so its direction is ToUpfr.
            Assert.Equal(PfrLetterDirection.ToUpfr, letter.Direction);
            Assert.Equal("087-101-000001", letter.PfrRegistrationNumber);
            Assert.Equal(new[] {"087-101", "УПФР в г. Москве"}, new[] {letter.PfrInspection.SubjectId, letter.PfrInspection.Title});
            Assert.Equal("Прошу провести сверку", letter.LetterDocument.GetText());
            Assert.Equal("scan.pdf", letter.Attachments.Single().FileName);
            Assert.Equal(LetterDCStatuses.NotSended, letter.UIStatus);
            Assert.True(letterCore.CanSend(letter, false));

            // Adding a confirmation document is all it takes for the status to become Sended,
            // after which CanSend turns false.
            Change<PfrLetterDC>(letter.Id, dc => dc.AddDocument(new LetterConfirmationDocument()));
            var sent = (IPfrLetterDC)Core.DCCommonCore.GetDC(letter.Id);
            Assert.Equal(LetterDCStatuses.Sended, sent.UIStatus);
            Assert.False(letterCore.CanSend(sent, false));

            // The office's answer is built directly with direction FromUpfr, linked to the first
            // letter through ParentDCId and owned by the sending organization.
            var answer = Save(new PfrLetterDC
                {
                    Direction = PfrLetterDirection.FromUpfr, PfrInspection = letter.PfrInspection, PfrRegistrationNumber = letter.PfrRegistrationNumber, ParentDCId = letter.Id,
                    Organization = (Organization)sent.Organization
                });
            // The answer gets a text document and one attachment, which makes CanReply true and
            // gives the reply something to copy.
            Change<PfrLetterDC>(answer.Id, dc =>
                {
                    var text = new LetterDocument {Topic = "RE: Сверка стажа", Category = "Стаж"};
                    text.SetText("Сверка проведена");
                    dc.AddDocument(text);
                    dc.AddDocument(new LetterAttachmentDocument {FileName = "выписка.xml", Content = Encoding.UTF8.GetBytes("<Выписка />")});
                });
            var incoming = (ILetterDCBase)Core.DCCommonCore.GetDC(answer.Id);
            Assert.True(incoming.CanReply);
            // The contact is taken from the answer's inspection, and the attachments are copied as
            // new proxies from each one's content and file name. The reply therefore points at the
            // same inspection row as the first letter, as the Id check below shows.
            var reply = (PfrLetterDC)letterCore.CreateDC(new PfrLetterData(
                                                            container.Get<ILetterContactUtility>().GetOrCreateContactFor(((IPfrLetterDC)incoming).PfrInspection), incoming.Id,
                                                            "RE: " + incoming.LetterDocument.Topic, incoming.LetterDocument.Category, "Спасибо",
                                                            incoming.Attachments.Select(a => DocumentProxyFactory.Create(Guid.NewGuid(), a.GetContent(), a.FileName)), sender, null));

            Assert.Equal(answer.Id, reply.ParentDCId);
            Assert.Equal(letter.PfrInspection.Id, reply.PfrInspection.Id);
            Assert.Equal("<Выписка />", Encoding.UTF8.GetString(reply.Attachments.Single().GetContent()));
            using (var session = container.Get<ISessionContainerFactory>().GetSessionContainer())
            {
                // A plain session is used for reading. With both filters null, all three letters
                // come back in the order reply, answer, letter, which is the reverse of the order
                // they were made.
                var descriptors = new LetterDescriptorsFactory().SelectAll(session.Get<INHibernateService>(), null, null).Cast<IPfrLetterDCViewDescriptor>().ToList();
                Assert.Equal(new[] {reply.Id, answer.Id, letter.Id}, descriptors.Select(d => d.Id));
                // Read in that same order: the unsent reply, the incoming answer and the confirmed
                // first letter.
                Assert.Equal(new[] {LetterDCStatuses.NotSended, LetterDCStatuses.Incoming, LetterDCStatuses.Sended}, descriptors.Select(d => d.DCUIStatus));
                Assert.All(descriptors, d => Assert.Contains(d.DCUIStatus, LetterDCStatuses.Letters));
                // Skip(1) leaves out the reply, so only the answer's and the first letter's
                // directions are checked.
                Assert.Equal(new[] {"FromUpfr", "ToUpfr"}, descriptors.Skip(1).Select(d => d.Direction));
                // These are the reply's descriptor fields: the inspection code, the organization's
                // registration number, and one attachment copied from the answer.
                Assert.Equal(new[] {"087-101", "087-101-000001", "1"}, new[] {descriptors[0].InspectionCode, descriptors[0].PfrOrgRegNum, descriptors[0].AttachsCount.ToString()});
            }
        }

        [Fact]
        public void PfrLetterIsReadWithItsAcknowledgementAndATaxOfficesLetterIsAnsweredFromTheAddressBook()
        {
            var organization = Organization(SaveAccount("7701234567", "087-101-000001"));
            var received = new DateTime(2024, 5, 14, 10, 30, 0);
            // The inspection is committed on its own before the letter that refers to it is saved.
            var office = new PFRInspection {SubjectId = "087-101", UpfrCode = "087-101", InspectionCode = "087-101", Title = "УПФР"};
            using (var session = container.Get<ISessionContainerFactory>().GetSessionCommitedContainer())
                session.Get<INHibernateService>().SaveOrUpdate(office);
            var pfrLetter = Save(new PfrLetterDC {Direction = PfrLetterDirection.FromUpfr, PfrInspection = office, PfrRegistrationNumber = "087-101-000001", Organization = (Organization)organization});
            Change<PfrLetterDC>(pfrLetter.Id, dc =>
                {
                    // IsRetroconversion is stored on the letter's text document and read back
                    // below.
                    dc.AddDocument(new LetterDocument {Topic = "Уведомление", IsRetroconversion = true});
                    dc.AddDocument(new LetterAttachmentDocument {FileName = "сведения.xml", Content = new byte[] {1}});
                    // This acknowledgement's receive time is what the view descriptor shows as
                    // ReceiveDateTime.
                    dc.AddDocument(new PfrLetterAcknowledgementDocument {ReceiveDateTime = received});
                });

            var read = (IPfrLetterDC)Core.DCCommonCore.GetDC(pfrLetter.Id);

            Assert.Equal(LetterDCStatuses.Incoming, read.UIStatus);
            Assert.True(read.LetterDocument.IsRetroconversion);
            Assert.Equal(received, read.FindDocument<PfrLetterAcknowledgementDocument>().ReceiveDateTime);
            Assert.Equal(new[] {"087-101-000001", "087-101", "Уведомление", "сведения.xml"},
                         new[] {read.PfrRegistrationNumber, read.PfrInspection.SubjectId, read.LetterDocument.Topic, read.Attachments.Single().FileName});
            Assert.Equal(received, ((ILetterDCViewDescriptor)DCViewDescriptorFactory.Create(read)).ReceiveDateTime);

            var taxOffice = new LetterContact("7701", "ИФНС России № 1 по г. Москве", ContactCapability.Enabled);
            var contacts = container.Get<ILetterContactUtility>();
            // The contact has not been stored before. After this call GetAll returns it with
            // InAddressBook set, so setting the flag also stores it.
            contacts.SetAddressBookFlag(new[] {taxOffice}, true);
            var fromAddressBook = contacts.GetAll().Single(contact => contact.InAddressBook);
            // The lower-case query matches the contact whose title holds the same letters in upper
            // case.
            Assert.True(fromAddressBook.IsSuitable("ифнс"));
            Assert.Equal(LetterContactType.Fns, LetterContactTypeDetector.DetectType(fromAddressBook.ContactId));
            var taxLetter = Save(new LetterDC {IsIncoming = true, Sender = fromAddressBook, Organization = (Organization)organization});
            // The recipient is the sender of the stored incoming letter, and its Id is passed as
            // the parent. The first argument is null and no attachments are given.
            var answer = (LetterDC)Core.GetDCCore<LetterCore>().CreateDC(new FnsLetterData(null, ((LetterDC)Core.DCCommonCore.GetDC(taxLetter.Id)).Sender, taxLetter.Id,
                                                                                          "RE: Требование", "Пояснения", new IFileDocumentProxy[0], organization));

            // The answer goes back to the same address book contact, and the contact count stays
            // one, so no duplicate contact is created.
            Assert.Equal(fromAddressBook, answer.Recipient);
            Assert.Single(contacts.GetAll());
            var descriptor = (IFnsLetterDCViewDescriptor)DCViewDescriptorFactory.Create(answer);
            // For this outgoing answer the descriptor's Sender is empty, while the recipient
            // fields come from the contact.
            Assert.Equal(new[] {"7701", "ИФНС России № 1 по г. Москве", "", "Ромашка"}, new[] {descriptor.Recipient, descriptor.RecipientTitle, descriptor.Sender, descriptor.OrganizationTitle});
        }
    }
}
