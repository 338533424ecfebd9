/*
 * Shows a dialog that lists the current user's personal certificates and hands back the one the
 * user picks. On load, each certificate goes into a dictionary keyed by serial number and into a
 * list row whose Tag holds that same serial. Double-clicking a row or pressing the sign button
 * turns the selected row's serial back into its certificate, stores it and closes the form. Cancel
 * closes without storing anything. Callers read SelectedCertificate after the form closes.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace si.renvilio.utils.certificates
{


public class frmCertificateSelect : System.Windows.Forms.Form
{


    /// <summary>
    /// Assigned only in the double-click handler, after a row is chosen; SelectedCertificate
    /// returns it.
    /// </summary>
    private X509Certificate2 objSelectedCertificate;

    private System.ComponentModel.IContainer components;

    private System.Windows.Forms.ListView lstViewCertificates;

    private System.Windows.Forms.Button btnCancel;

    private System.Windows.Forms.Button btnSign;

    private System.Windows.Forms.ColumnHeader clmCertificate;

    private System.Windows.Forms.ColumnHeader clmValidTo;

    private System.Windows.Forms.ColumnHeader clmIssuer;

    private Dictionary<string, X509Certificate2> dicCertificates = new Dictionary<string, X509Certificate2>();

    public frmCertificateSelect()
    {
        InitializeComponent();
    }

    private void frmCertificateSelect_Load(object sender, EventArgs e)
    {
        // The default store name is My, so only the current user's personal certificates are
        // listed.
        X509Store store = new X509Store( StoreLocation.CurrentUser);
        store.Open( OpenFlags.ReadOnly);
        ListViewItem li;
        foreach (X509Certificate2 objCert in store.Certificates)
        {
            // Serial number keys both the dictionary and each row's Tag; Add throws if two
            // certificates share a serial, stopping the load.
            dicCertificates.Add(objCert.SerialNumber, objCert);
            li = new ListViewItem();
            li.Tag = objCert.SerialNumber;
            li.Text = objCert.GetNameInfo(X509NameType.SimpleName, false);
            // Subitems must follow column order: subject name, then issuer (true selects issuer),
            // then expiry.
            li.SubItems.Add(objCert.GetNameInfo(X509NameType.SimpleName, true));
            // The expiry date is formatted with the current culture's short date pattern, so its
            // text varies by machine.
            li.SubItems.Add(objCert.NotAfter.ToShortDateString());
            lstViewCertificates.Items.Add(li);
        }
    }

    /// <summary>
    /// Also handles the sign button's Click; MultiSelect is off, so index 0 is the only selection.
    /// </summary>
    private void lstViewCertificates_DoubleClick(object sender, EventArgs e)
    {
        if (lstViewCertificates.SelectedItems.Count < 1)
            return;
        // Rows and dictionary entries are added together at load, so the Tag's serial finds the
        // certificate stored for that row.
        string szSerial = lstViewCertificates.SelectedItems[0].Tag.ToString();
        objSelectedCertificate = dicCertificates[szSerial];
        this.Close();
    }

    /// <summary>
    /// Stays null when the dialog closes by cancel or without a choice.
    /// </summary>
    public X509Certificate2 SelectedCertificate
    {
        get
        {
            return objSelectedCertificate;
        }
    }


    private void btnCancel_Click(object sender, EventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Left empty because the sign button's Click is wired to the double-click handler instead.
    /// </summary>
    private void btnSign_Click(object sender, EventArgs e)
    {

    }

    private void lstViewCertificates_ItemSelectionChanged(object sender, System.Windows.Forms.ListViewItemSelectionChangedEventArgs e)
    {
        // The sign button starts disabled and is usable only while a row is selected.
        btnSign.Enabled = lstViewCertificates.SelectedItems.Count > 0;

    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the controls and wires the events. The form stays on top, is centred on its parent
    /// and cannot be resized.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCertificateSelect));
        this.lstViewCertificates = new System.Windows.Forms.ListView();
        this.clmCertificate = new System.Windows.Forms.ColumnHeader();
        this.clmIssuer = new System.Windows.Forms.ColumnHeader();
        this.clmValidTo = new System.Windows.Forms.ColumnHeader();
        this.btnCancel = new System.Windows.Forms.Button();
        this.btnSign = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // lstViewCertificates
        // 
        this.lstViewCertificates.AllowColumnReorder = true;
        this.lstViewCertificates.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.lstViewCertificates.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clmCertificate,
            this.clmIssuer,
            this.clmValidTo});
        this.lstViewCertificates.FullRowSelect = true;
        this.lstViewCertificates.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
        this.lstViewCertificates.HideSelection = false;
        this.lstViewCertificates.Location = new System.Drawing.Point(12, 12);
        this.lstViewCertificates.MultiSelect = false;
        this.lstViewCertificates.Name = "lstViewCertificates";
        this.lstViewCertificates.ShowGroups = false;
        this.lstViewCertificates.Size = new System.Drawing.Size(555, 164);
        this.lstViewCertificates.TabIndex = 1;
        this.lstViewCertificates.UseCompatibleStateImageBehavior = false;
        this.lstViewCertificates.View = System.Windows.Forms.View.Details;
        this.lstViewCertificates.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lstViewCertificates_ItemSelectionChanged);
        this.lstViewCertificates.DoubleClick += new System.EventHandler(this.lstViewCertificates_DoubleClick);
        // 
        // clmCertificate
        // 
        this.clmCertificate.Text = "Digitalno potrdilo";
        this.clmCertificate.Width = 254;
        // 
        // clmIssuer
        // 
        this.clmIssuer.Text = "Izdajatelj";
        this.clmIssuer.Width = 120;
        // 
        // clmValidTo
        // 
        this.clmValidTo.Text = "Veljavnost do";
        this.clmValidTo.Width = 120;
        // 
        // btnCancel
        // 
        this.btnCancel.Location = new System.Drawing.Point(411, 187);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(75, 23);
        this.btnCancel.TabIndex = 3;
        this.btnCancel.Text = "Prekliči";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
        // 
        // btnSign
        // 
        this.btnSign.Enabled = false;
        this.btnSign.Location = new System.Drawing.Point(492, 187);
        this.btnSign.Name = "btnSign";
        this.btnSign.Size = new System.Drawing.Size(75, 23);
        this.btnSign.TabIndex = 2;
        this.btnSign.Text = "Podpiši";
        this.btnSign.UseVisualStyleBackColor = true;
        this.btnSign.Click += new System.EventHandler(this.lstViewCertificates_DoubleClick);
        // 
        // frmCertificateSelect
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(579, 222);
        this.Controls.Add(this.btnSign);
        this.Controls.Add(this.btnCancel);
        this.Controls.Add(this.lstViewCertificates);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "frmCertificateSelect";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Podpisovanje eSlog";
        this.TopMost = true;
        this.Load += new System.EventHandler(this.frmCertificateSelect_Load);
        this.ResumeLayout(false);
    }
}
}
