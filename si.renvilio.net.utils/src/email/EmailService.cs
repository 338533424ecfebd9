/*
 * Composes an email for COM callers and either sends it over SMTP or saves it as an .eml file.
 * Setters and the Add and Reset methods fill a private EmailMessageModel, and mailNew replaces it
 * with an empty one. Each send or save builds a fresh MailMessage from that model through
 * generateMailMessage, so the model stays intact and can be sent again. The body is always HTML,
 * made by filling the chosen template with the parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Runtime.InteropServices;
using System.Diagnostics;

using si.renvilio.net.utils.disk;

namespace si.renvilio.net.utils.email {
    [ComVisible(true)]
    [Guid("297CAEA8-F316-40A9-B9A5-051BA05EFE6D")]
    [ClassInterface(ClassInterfaceType.None)]
    public class EmailService : _EmailService {
        private EmailMessageModel emailModel = new EmailMessageModel();

        public _EmailContactModel emailFrom {
            get { return emailModel.emailFrom; }
            set { emailModel.emailFrom = value; }
        }

        /// <summary>
        /// Recipients accumulate across sends until emailToReset or mailNew is called, and
        /// duplicates are not filtered out.
        /// </summary>
        public bool emailToAdd( _EmailContactModel emailTo ) {
            emailModel.emailTo.Add(emailTo);
            return( true );
        }

        public bool emailToReset() {
            emailModel.emailTo.Clear();
            return( true );
        }

        /// <summary>
        /// The template is exposed as an int for COM and cast to EmailTemplateEnum; a value with no
        /// template case gives an empty body.
        /// </summary>
        public int messageTemplate {
            get { return( ( int )emailModel.template ); }
            set { emailModel.template = ( EmailTemplateEnum )value; }
        }
        public string messageSubject {
            get { return( emailModel.subject ); }
            set { emailModel.subject = value; }
        }

        public bool messageParamaterAdd( _EmailParameterModel parameter ) {
            emailModel.parameters.Add( parameter );
            return( true );
        }

        public bool messageParameterReset() {
            emailModel.parameters.Clear();
            return( true );
        }

        public bool messageAttachementAdd( _EmailAttachementModel attachement ) {
            emailModel.attachements.Add( attachement );
            return( true );
        }

        public bool messageAttachementReset() {
            emailModel.attachements.Clear();
            return( true );
        }

        public bool mailNew() {
            emailModel = new EmailMessageModel();
            return( true );
        }

        /// <summary>
        /// Returns true only when SmtpClient.Send succeeds; a failed send is written to the console
        /// and reported as false. Exceptions raised while building the message, such as a missing
        /// sender, are outside the try block.
        /// </summary>
        public bool mailSendSmtp( _EmailSmtpModel smtp ) {
            using (MailMessage mailMessage = generateMailMessage())
            using (SmtpClient smtpClient = new SmtpClient(smtp.server, smtp.port)) {
                smtpClient.EnableSsl = smtp.enableSsl;

                // Credentials are set only when a username is given; otherwise the client keeps
                // its default credential behaviour.
                if( !string.IsNullOrEmpty( smtp.username ) ) {
                    smtpClient.UseDefaultCredentials = false;
                    smtpClient.Credentials = new System.Net.NetworkCredential( smtp.username, smtp.password );
                }
                try {
                    smtpClient.Send(mailMessage);
                    return( true );
                } catch( Exception ex ) {
                    Console.WriteLine( ex.ToString() );
                }
            }
            return( false );
        }

        /// <summary>
        /// Saves the message as an .eml file under path and asks the operating system to open it,
        /// returning true once the process has been started.
        /// </summary>
        public bool mailSendEml( string path ) {
            string fileEml = mailSaveEml( path );

            // Mono opens no document by itself, so there the desktop's opener is asked.
            if( Environment.OSVersion.Platform == PlatformID.Unix ) Process.Start( "xdg-open", "\"" + fileEml + "\"" );
            else Process.Start( fileEml ?? "" );
            return( true );

        }

        /// <summary>
        /// Writes the message to a file through SmtpClient's pickup-directory delivery, then copies
        /// it to path\&lt;guid&gt;.eml and returns that path. A new subfolder named with a GUID
        /// keeps this message's file apart from anything else in path, so the one file found there
        /// is this message.
        /// </summary>
        public string mailSaveEml( string path ) {
            string random = Guid.NewGuid().ToString();
            string pickupDirectory = System.IO.Path.Combine( path, random );
            DiskUtils.DirectoryCreate( pickupDirectory );

            using (MailMessage mailMessage = generateMailMessage())
            using (SmtpClient smtpClient = new SmtpClient()) {
                // X-Unsent: 1 marks the saved message as a draft, so mail clients that honour the
                // header open it for editing and sending.
                mailMessage.Headers.Add( "X-Unsent", "1" );
                smtpClient.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                smtpClient.PickupDirectoryLocation = pickupDirectory;
                smtpClient.EnableSsl = false;
                smtpClient.Send( mailMessage );
            }

            // The pickup file gets a generated name, so it is found by listing the folder rather
            // than by name.
            string fileEml = pickupDirectoryFile( pickupDirectory );

            string fileDestination = System.IO.Path.Combine( path, (random+".eml") );
            // The file is copied out before its temporary folder is deleted with all its contents.
            System.IO.File.Copy( fileEml, fileDestination );
            DiskUtils.DirectoryDelete( pickupDirectory );
            return ( fileDestination );
        }

        #region private methods
        /// <summary>
        /// Builds a MailMessage from the model, so emailFrom must be set, and each attachment file
        /// is opened when its Attachment is created. The caller disposes the message, which also
        /// releases the attachment files.
        /// </summary>
        private MailMessage generateMailMessage() {
            MailMessage mailMessage = new MailMessage();
            mailMessage.From = new MailAddress( emailModel.emailFrom.address, emailModel.emailFrom.name );
            foreach( _EmailContactModel email in emailModel.emailTo ) {
                mailMessage.To.Add( new MailAddress( email.address, email.name ) ); 
            }
            mailMessage.Subject = emailModel.subject;
            mailMessage.IsBodyHtml = true;
            mailMessage.Body = EmailTemplateRepository.BuildFromTemplate( emailModel.template, emailModel.parameters );
            foreach( _EmailAttachementModel attachement in emailModel.attachements ) {
                mailMessage.Attachments.Add( new Attachment( attachement.fullPath ) );
            }
            return( mailMessage );
        }

        /// <summary>
        /// Returns the first file found in the folder, or an empty string when the folder has none.
        /// </summary>
        private string pickupDirectoryFile( string path ) {
            string pickupFilePath = string.Empty;
            IEnumerable<string> pickupFileList = DiskUtils.FileList( path );
            if( pickupFileList.Count() > 0 )
                pickupFilePath = pickupFileList.First();
            return( pickupFilePath );
        }
        #endregion

    }
}
