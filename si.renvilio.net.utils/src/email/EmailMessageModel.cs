/*
 * Holds one outgoing message: sender, recipients, template choice, subject, template parameters
 * and attachments. A new model starts with empty lists, an empty subject and the HTML_BASIC
 * template.
 */
using System.Collections.Generic;

namespace si.renvilio.net.utils.email {
    public class EmailMessageModel {
        /// <summary>
        /// emailFrom starts as null and must be set before a MailMessage is generated from this
        /// model.
        /// </summary>
        public _EmailContactModel emailFrom { get; set; } = null;
        public List<_EmailContactModel> emailTo { get; set; } = new List<_EmailContactModel>();
        public EmailTemplateEnum template { get; set; } = EmailTemplateEnum.HTML_BASIC;
        public string subject { get; set; } = "";
        public List<_EmailParameterModel> parameters { get; set; } = new List<_EmailParameterModel>();
        public List<_EmailAttachementModel> attachements { get; set; } = new List<_EmailAttachementModel>();
    }
}
