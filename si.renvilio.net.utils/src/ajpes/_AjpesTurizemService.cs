using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Script.Serialization;
using System.Runtime.InteropServices;
using si.renvilio.net.utils.ajpes;
using si.renvilio.net.utils.certificate;

using ThumbprintModel = System.String;

namespace si.renvilio.net.utils.ajpes
{
    /// <summary>
    /// Late-bound clients call these members by DispId; changing any number breaks existing callers
    /// even if the name stays the same.
    /// </summary>
    [Guid("D3D0901F-7290-4B45-BDB7-C76C64E863F7")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _AjpesTurizemService
    {
        /// <summary>
        /// Callers set this flag before the calls that use it.
        /// </summary>
        [DispId(1)]
        bool AjpesTestMode { set; get; }

        /// <summary>
        /// Callers pass the user name and password here before the calls that need them.
        /// </summary>
        [DispId(2)]
        void AjpesUsernamePassword(String username, String password);

        /// <summary>
        /// ThumbprintModel is an alias of string, so clients receive a plain string array.
        /// </summary>
        [DispId(10)]
        ThumbprintModel[] CertifikatList();

        [DispId(11)]
        CertificateModel CertifikatLoad(String thumbprint);

        /// <summary>
        /// Takes one of the thumbprints returned by CertifikatList.
        /// </summary>
        [DispId(15)]
        bool CertifikatAktiviraj(String thumbprint);

        #region KNJIGA GOSTOV
        /// <summary>
        /// The guest register follows this order: Zacni, then Dodaj for each row, then Poslji, then
        /// Odgovor, then Zakljuci.
        /// </summary>
        [DispId(100)]
        bool KnjigaGostovZacni();

        [DispId(110)]
        bool KnjigaGostovDodaj(KnjigaGostovModel vrstica);

        [DispId(120)]
        KnjigaGostovStatusModel KnjigaGostovPoslji();

        /// <summary>
        /// Returned as a SAFEARRAY of IDispatch so late-bound callers can iterate the rows.
        /// </summary>
        [DispId(130)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_DISPATCH)]
        KnjigaGostovModel[] KnjigaGostovOdgovor();

        [DispId(140)]
        bool KnjigaGostovZakljuci();
        #endregion

        #region MESECNO_POROCILO
        /// <summary>
        /// The monthly report follows the same order as the guest register: Zacni, Dodaj, Poslji,
        /// Odgovor, Zakljuci.
        /// </summary>
        [DispId(200)]
        bool MesecnoPorociloZacni();

        [DispId(210)]
        bool MesecnoPorociloDodaj(MesecnoPorociloModel vrstica);

        [DispId(220)]
        MesecnoPorociloStatusModel MesecnoPorociloPoslji();

        [DispId(230)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_DISPATCH)]
        MesecnoPorociloModel[] MesecnoPorociloOdgovor();

        [DispId(240)]
        bool MesecnoPorociloZakljuci();
        #endregion

        #region Sifranti
        /// <summary>
        /// Metoda za pridobitev šifranta držav
        /// </summary>
        /// <returns>Šifrant držav</returns>
        [DispId(500)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_DISPATCH)]
        SifrantDrzavModel[] GetSifrantDrzav();

        /// <summary>
        /// Metoda za pridobitev šifranta oprostitev turistične takse
        /// </summary>
        /// <returns>Šifrant oprostitev turistične takse</returns>
        [DispId(510)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_DISPATCH)]
        SifrantOprostitevTakseModel[] GetSifrantOprostitveTakse();

        /// <summary>
        /// Metoda za pridobitev šifranta tipov identifikacijskih dokumentov
        /// </summary>
        /// <returns>Šifrant tipov identifikacijskih dokumentov</returns>
        [DispId(520)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_DISPATCH)]
        SifrantTipDokumentaModel[] GetSifrantTipDokumenta();

        /// <summary>
        /// Metoda za pridobitev šifranta napak pri prejetju odgovora obvestila o prihodu in odhodu gosta
        /// </summary>
        /// <returns>Šifrant napak</returns>
        [DispId(530)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_DISPATCH)]
        SifrantNapakModel[] GetSifrantNapak();

        /// <summary>
        /// Metoda za pridobitev šifranta statusov pri prejetju odgovora obvestila o prihodu in odhodu gosta
        /// </summary>
        /// <returns>Šifrant statusov</returns>
        [DispId(540)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_DISPATCH)]
        SifrantStatusPorocilModel[] GetSifrantStatusPorocil();

        /// <summary>
        /// Metoda za pridobitev šifranta časovnih omejitev nastanitev
        /// </summary>
        /// <returns>Šifrant časovnih omejitev</returns>
        [DispId(550)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_DISPATCH)]
        SifrantCasovneOmejitveModel[] GetSifrantCasovnihOmejitev();
        #endregion
    }
}
