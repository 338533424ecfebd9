/*
 * Dispatch interface for building and sending one email at a time. Callers set emailFrom, add
 * recipients, a template, a subject, parameters and attachments, then send through SMTP with an
 * _EmailSmtpModel, send with mailSendEml, or save with mailSaveEml. Each list has a matching Reset
 * member, and mailNew starts a message, so the message state lives in the implementing object
 * between calls.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.email
{
    [Guid("4B8907B2-CC20-4C2B-AD3A-3A9D06853E6D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _EmailService
    {
        [DispId(20)]
        _EmailContactModel emailFrom { get; set; }

        [DispId(30)]
        bool emailToAdd(_EmailContactModel emailTo);

        [DispId(31)]
        bool emailToReset();

        /// <summary>
        /// messageTemplate is an int, and EmailTemplateEnum below defines HTML_BASIC as 1.
        /// </summary>
        [DispId(40)]
        int messageTemplate { get; set; }

        [DispId(41)]
        string messageSubject { get; set; }

        [DispId(42)]
        bool messageParamaterAdd(_EmailParameterModel parameter);

        [DispId(43)]
        bool messageParameterReset();

        [DispId(50)]
        bool messageAttachementAdd(_EmailAttachementModel parameter);

        [DispId(51)]
        bool messageAttachementReset();

        [DispId(60)]
        bool mailNew();

        [DispId(61)]
        bool mailSendSmtp(_EmailSmtpModel smtp);

        [DispId(62)]
        bool mailSendEml(string path);

        [DispId(63)]
        string mailSaveEml(string path);
    }

    [Guid("99234A31-1422-408B-8354-8D30D17E6DE6")]
    [ComVisible(true)]
    public enum EmailTemplateEnum
    {
        HTML_BASIC = 1
    }
}
