/*
 * Backs an admin user control that shows and edits the single setup record, copies its contact,
 * address and bank details onto the matching customer records, and downloads and applies release
 * upgrades. On a first, non-postback request, Page_Load checks the "user" session and fills the
 * dropdowns from pal_ tables, a web service and fixed lists. It then copies the first setup record
 * into the controls and keeps it in Session["Setup"], which btnSave_Click and btnGetVersion_Click
 * both start from. Most methods catch their own exceptions, log them through
 * exception.HandleException and queue a redirect to /error without ending the response, so the
 * code after a failing call still runs. An upgrade downloads scripts.zip, runs each .sql file, and
 * only if all succeed extracts files.zip over the site root and records the new version.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using framework_business;
using framework_library;


public partial class controls_admin_setup : System.Web.UI.UserControl
{
    //  Generic Load/Bind Methods
    #region GenericLoadBindMethods

    private void BindVersions()
    {
        try
        {
            // Only releases flagged isAvailable = 1 are loaded, newest versionNo first, so the top
            // item in ddVersions is the latest release; text and value are both the version
            // number.
            ArrayList _releases = xData.GetTypedByCriteriaSpecific("recId", typeof(oRelease), "isAvailable", "1", "versionNo DESC", "pal_");

            ddVersions.DataSource = _releases;
            ddVersions.DataTextField = "versionNo";
            ddVersions.DataValueField = "versionNo";
            ddVersions.DataBind();
        }
        catch (Exception error)
        {
            // Redirect is queued with endResponse false, so the caller carries on after this
            // method returns.
            exception.HandleException("Setup:", System.Reflection.MethodInfo.GetCurrentMethod().Name, error.Message, Session["user"]);
            Response.Redirect("/error", false);
        }
    }

    #endregion GenericLoadBindMethods

    //  Populate-Save Form Controls
    #region PopulateSaveFormControls
    private void PopulatePageFormValues(ref oSetup _Setup)
    {
        try
        {
            // Copies every stored setup field into its control; the two dates are shown in
            // year-month-day form, matching how they are formatted for input.
            txtCustomer.Value = _Setup.customer;
            txtName.Value = _Setup.name;
            txtSurname.Value = _Setup.surname;
            txtTel.Value = _Setup.tel;
            txtEmail.Value = _Setup.email;
            txtLicensedDate.Value = _Setup.licenceDate.ToString("yyyy-MM-dd");
            txtVersion.Value = _Setup.versionNo;
            txtversionDate.Value = _Setup.versionDate.ToString("yyyy-MM-dd");
            txtMobileNumber.Value = _Setup.contactMobile;

            // Each dropdown is reset to index 0 first (the "none selected" entry where the list
            // adds one), and the stored value is applied only if FindByValue finds it, because
            // assigning a SelectedValue that is not in the list throws.
            ddlBusinessType.SelectedIndex = 0;
            if (ddlBusinessType.Items.FindByValue(_Setup.typeOfBusiness) != null) ddlBusinessType.SelectedValue = _Setup.typeOfBusiness;

            ddlCountries.SelectedIndex = 0;
            if (ddlCountries.Items.FindByValue(_Setup.country) != null) ddlCountries.SelectedValue = _Setup.country;

            txtCountryCode.Value = _Setup.countryCode;

            ddlTimeZone.SelectedIndex = 0;
            if (ddlTimeZone.Items.FindByValue(_Setup.gmtTimeZone) != null) ddlTimeZone.SelectedValue = _Setup.gmtTimeZone;

            txtStreetName_Postal.Value = _Setup.postalStreet;
            txtSuburbName_Postal.Value = _Setup.postalSuburb;
            txtCity_Postal.Value = _Setup.postalCity;
            txtPostalCode_Postal.Value = _Setup.postalCode;

            // Index 0 means registered and index 1 means not registered; SavePageFormValues reads
            // the same mapping back.
            if (_Setup.vatRegistered) rbVatRegistered.SelectedIndex = 0;
            else rbVatRegistered.SelectedIndex = 1;
            txtVatRegNumber.Value = _Setup.vatRegistrationNumber;
            // "N2" gives two decimals, so a stored rate of 15 shows as "15.00" in the current
            // culture's number format.
            txtVatRate.Value = _Setup.vatRate.ToString("N2");

            ddlFinancialYearEnd.SelectedIndex = 0;
            if (ddlFinancialYearEnd.Items.FindByValue(_Setup.financialYearEnd) != null) ddlFinancialYearEnd.SelectedValue = _Setup.financialYearEnd;

            ddlVatPeriodStartMonth.SelectedIndex = 0;
            if (ddlVatPeriodStartMonth.Items.FindByValue(_Setup.vatPeriodStartMonth) != null) ddlVatPeriodStartMonth.SelectedValue = _Setup.vatPeriodStartMonth;

            txtStreetName_Physical.Value = _Setup.physicalStreet;
            txtSuburbName_Physical.Value = _Setup.physicalSuburb;
            txtCityName_Physical.Value = _Setup.physicalCity;
            txtPostalCode_Physical.Value = _Setup.physicalCode;
            ddlBank.SelectedIndex = 0;
            if (ddlBank.Items.FindByValue(_Setup.bankName) != null) ddlBank.SelectedValue = _Setup.bankName;
            txtBankAccountNumber.Value = _Setup.bankAccountNumber;
            txtBankBranch.Value = _Setup.bankBranch;
            txtBankBranchCode.Value = _Setup.bankBranchCode;
            txtBankSwift.Value = _Setup.bankSwift;

            // When a logo name is stored, the preview points at ~/upload/image/, where UploadFiles
            // saves logos; the label strips spaces but the image URL uses the name as stored.
            if (_Setup.logoUploaded != string.Empty)
            {
                lblCurrentGallery.Text = _Setup.logoUploaded.Replace(" ", "");
                imgGalleryPreview.Visible = true;
                imgGalleryPreview.Width = 350;
                imgGalleryPreview.ImageUrl = "~/upload/image/" + _Setup.logoUploaded;
            }
            else
            {
                imgGalleryPreview.Visible = false;
                lblCurrentGallery.Text = "Current: none";
            }

            // Reads the available releases newest first and uses only the first one to fill
            // txtLatestVersion and preselect ddVersions; BindVersions must already have bound
            // ddVersions for that value to be selectable, and an empty result leaves both
            // untouched.
            ArrayList _availableReleases = xData.GetTypedByCriteriaSpecific("recId", typeof(oRelease), "isAvailable", "1", "versionNo DESC", "pal_");

            foreach (oRelease _release in _availableReleases)
            {
                txtLatestVersion.Value = _release.versionNo.ToString();                
                ddVersions.SelectedValue = _release.versionNo.ToString();
                break;
            }

        }
        catch (Exception error)
        {
            // Unlike the other handlers, this one logs with 0 instead of the session user.
            exception.HandleException("Setup:", System.Reflection.MethodInfo.GetCurrentMethod().Name, error.Message, 0);
            Response.Redirect("/error", false);
        }
    }

    /// <summary>
    /// Copies the controls back into the setup passed by reference; customer, licence, code and
    /// version fields are not assigned here, so they keep the values already held in the session
    /// copy.
    /// </summary>
    private void SavePageFormValues(ref oSetup _Setup)
    {
        try
        {
            //  Your name,surname and email address are mandatory.

            _Setup.name = txtName.Value;
            _Setup.surname = txtSurname.Value;
            _Setup.email = txtEmail.Value;
            _Setup.tel = txtTel.Value;

            // Stamped with server local time on every save.
            _Setup.dateUpdated = System.DateTime.Now;


            //  Changes to this will not count towards your licence
            _Setup.contactMobile = txtMobileNumber.Value;
            // Dropdowns are saved by their Text; for items built in this control Text equals
            // Value, and a left-alone placeholder is saved as the literal "none selected".
            _Setup.typeOfBusiness = ddlBusinessType.SelectedItem.Text;
            _Setup.country = ddlCountries.SelectedItem.Text;
            _Setup.countryCode = txtCountryCode.Value;
            _Setup.gmtTimeZone = ddlTimeZone.SelectedItem.Text;
            _Setup.postalStreet = txtStreetName_Postal.Value;
            _Setup.postalSuburb = txtSuburbName_Postal.Value;
            _Setup.postalCity = txtCity_Postal.Value;
            _Setup.postalCode = txtPostalCode_Postal.Value;

            // Index 0 gives true; index 1, or -1 when nothing is selected, gives false.
            bool _vatRegistered = false;
            if (rbVatRegistered.SelectedIndex == 0) _vatRegistered = true;
            _Setup.vatRegistered = _vatRegistered;
            _Setup.vatRegistrationNumber = txtVatRegNumber.Value;
            // Convert.ToDecimal parses with the current culture; empty or non-numeric text throws,
            // which lands in the catch below and queues the /error redirect that btnSave_Click
            // checks for.
            _Setup.vatRate = Convert.ToDecimal(txtVatRate.Value);
            _Setup.financialYearEnd = ddlFinancialYearEnd.SelectedItem.Text;
            _Setup.vatPeriodStartMonth = ddlVatPeriodStartMonth.SelectedItem.Text;

            _Setup.physicalStreet = txtStreetName_Physical.Value;
            _Setup.physicalSuburb = txtSuburbName_Physical.Value;
            _Setup.physicalCity = txtCityName_Physical.Value;
            _Setup.physicalCode = txtPostalCode_Physical.Value;

            _Setup.bankName = ddlBank.SelectedItem.Text;
            _Setup.bankAccountNumber = txtBankAccountNumber.Value;
            _Setup.bankBranch = txtBankBranch.Value;
            _Setup.bankBranchCode = txtBankBranchCode.Value;
            _Setup.bankSwift = txtBankSwift.Value;
            // Runs last, so logoUploaded changes only when an accepted image is saved; otherwise
            // the previous logo name stays.
            UploadFiles(ref _Setup);

        }
        catch (Exception error)
        {
            exception.HandleException("Setup:", System.Reflection.MethodInfo.GetCurrentMethod().Name, error.Message, 0);
            Response.Redirect("/error", false);
        }
    }
    #endregion PopulateSaveFormControls

    #region HelperMethods
    private void ToggleVatRegistrationField()
    {
        var selectedValue = rbVatRegistered.SelectedIndex;
    }

    private void LoadBusinessTypes()
    {
        // Clears the list, puts the placeholder at index 0, then adds the active business types in
        // sequence order with the same text and value, so saving by Text and restoring by
        // FindByValue agree.
        ddlBusinessType.Items.Clear();
        ddlBusinessType.Items.Add("none selected");
        foreach (oBusinessType _businessType in xData.GetTypedByCriteriaSpecific("recId", typeof(oBusinessType), "isActive", "1", "sequence", "pal_", false))
        {
            ListItem _item = new ListItem();
            _item.Text = _businessType.businessType;
            _item.Value = _businessType.businessType;
            ddlBusinessType.Items.Add(_item);
        }

    }

    private void LoadBanks()
    {
        // Same pattern as LoadBusinessTypes, but all banks are loaded with no filter and no sort
        // order.
        ddlBank.Items.Clear();
        ddlBank.Items.Add("none selected");
        foreach (oBank _bank in xData.GetTypedByCriteriaSpecific("recId", typeof(oBank), "", "", "", "pal_", false))
        {
            ListItem _item = new ListItem();
            _item.Text = _bank.BankName;
            _item.Value = _bank.BankName;
            ddlBank.Items.Add(_item);
        }

    }

    private void GetCountriesViaWebService()
    {
        try
        {
            // Without the CountryNameWebService setting nothing is fetched and ddlCountries keeps
            // whatever items it already has.
            if (System.Configuration.ConfigurationManager.AppSettings["CountryNameWebService"] != null)
            {
                string url = System.Configuration.ConfigurationManager.AppSettings["CountryNameWebService"];

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                using (WebResponse response = request.GetResponse())
                {
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        string xml = reader.ReadToEnd();
                        XmlDocument doc = new XmlDocument();
                        // With a null XmlResolver, DTDs and external entities in the response are
                        // not fetched while parsing.
                        doc.XmlResolver = null;
                        doc.LoadXml(xml);

                        utils.validateFolder(Server.MapPath("~/upload/data/"));

                        // The document's InnerText, its text content, is itself written out as
                        // countries.xml and re-read as a DataSet, so the service is expected to
                        // return XML as the text of an outer element.
                        utils.ConvertStringtoHTMLFile(doc.InnerText, Server.MapPath("~/upload/data/countries.xml"));
                        DataSet ds = utils.ConvertXMLToDataSet(Server.MapPath("~/upload/data/"), "countries.xml");
                        ddlCountries.Items.Clear();
                        // Only rows whose first column equals "South Africa" are added, so the
                        // list holds that single entry or is empty, and it is then disabled so the
                        // user cannot change it.
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            if (dr[0].ToString().Equals("South Africa"))
                            {
                                ListItem _item = new ListItem();
                                _item.Text = dr[0].ToString();
                                _item.Value = dr[0].ToString();
                                ddlCountries.Items.Add(_item);
                            }
                        }
                        ddlCountries.Enabled = false;
                    }
                }
            }
        }
        catch (Exception error)
        {
            // Logged under "Releases:" with Session["release"], as in the other country and
            // time-zone helpers.
            exception.HandleException("Releases:", System.Reflection.MethodInfo.GetCurrentMethod().Name, error.Message, Session["release"]);
            Response.Redirect("/error", false);
        }
    }

    private void GetCountryDetailsByCountrySelected(string countrySelected)
    {
        try
        {
            // The country text is appended as the CountryName query value, e.g. "South Africa"
            // gives the configured URL followed by "?CountryName=South Africa".
            string url = System.Configuration.ConfigurationManager.AppSettings["CountryDetailsWebService"] + string.Format("?CountryName={0}", countrySelected);
            string workingFolder = "~/upload/data/";
            string xmlFileName = "countrydetails.xml";

            DataSet ds = CallWebService(url, workingFolder, xmlFileName);
            // Only when ValidateDataSet accepts the reply: the country code is set to a fixed
            // value whatever the reply says, and the currency code comes from the first row of the
            // table named "Table".
            if (utils.ValidateDataSet(ds))
            {
                txtCountryCode.Value = "+27";
                txtCurrencyCode.Value = ds.Tables["Table"].Rows[0]["CurrencyCode"].ToString();
            }
        }
        catch (Exception error)
        {
            exception.HandleException("Releases:", System.Reflection.MethodInfo.GetCurrentMethod().Name, error.Message, Session["release"]);
            Response.Redirect("/error", false);
        }
    }

    private void GetCountryTimeZoneByCountrySelected()
    {
        try
        {
            // Each time-zone pair's Value is used as both text and value; items are appended
            // without clearing, so this runs only on first load, and the list is disabled
            // afterwards.
            List<KeyValuePair<string, string>> tzs = utils.TimeZones();
            foreach (KeyValuePair<string, string> tz in tzs)
            {
                ListItem _item = new ListItem();
                _item.Text = tz.Value;
                _item.Value = tz.Value;
                ddlTimeZone.Items.Add(_item);
            }
            ddlTimeZone.Enabled = false;
        }
        catch (Exception error)
        {
            exception.HandleException("Releases:", System.Reflection.MethodInfo.GetCurrentMethod().Name, error.Message, Session["release"]);
            Response.Redirect("/error", false);
        }
    }

    /// <summary>
    /// Each list gets the placeholder at index 0 and the months January to December at indexes 1 to
    /// 12, so the index equals the month number. Items are not cleared, so this is called only on a
    /// first load.
    /// </summary>
    private void BindUnboundDropdowns()
    {
        //  Financial Year End
        ddlFinancialYearEnd.Items.Add("none selected");
        ddlFinancialYearEnd.Items.Add("January");
        ddlFinancialYearEnd.Items.Add("February");
        ddlFinancialYearEnd.Items.Add("March");
        ddlFinancialYearEnd.Items.Add("April");
        ddlFinancialYearEnd.Items.Add("May");
        ddlFinancialYearEnd.Items.Add("June");
        ddlFinancialYearEnd.Items.Add("July");
        ddlFinancialYearEnd.Items.Add("August");
        ddlFinancialYearEnd.Items.Add("September");
        ddlFinancialYearEnd.Items.Add("October");
        ddlFinancialYearEnd.Items.Add("November");
        ddlFinancialYearEnd.Items.Add("December");

        //  Vat Period Start Month
        ddlVatPeriodStartMonth.Items.Add("none selected");
        ddlVatPeriodStartMonth.Items.Add("January");
        ddlVatPeriodStartMonth.Items.Add("February");
        ddlVatPeriodStartMonth.Items.Add("March");
        ddlVatPeriodStartMonth.Items.Add("April");
        ddlVatPeriodStartMonth.Items.Add("May");
        ddlVatPeriodStartMonth.Items.Add("June");
        ddlVatPeriodStartMonth.Items.Add("July");
        ddlVatPeriodStartMonth.Items.Add("August");
        ddlVatPeriodStartMonth.Items.Add("September");
        ddlVatPeriodStartMonth.Items.Add("October");
        ddlVatPeriodStartMonth.Items.Add("November");
        ddlVatPeriodStartMonth.Items.Add("December");

    }

    private DataSet CallWebService(string url, string workingFolder, string xmlFileName)
    {
        // Starts as an empty DataSet, so on failure the caller gets no tables even though the
        // /error redirect is already queued.
        DataSet _ds = new DataSet();

        try
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            using (WebResponse response = request.GetResponse())
            {
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    string xml = reader.ReadToEnd();
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(xml);

                    // workingFolder must end in a slash, because the file name is concatenated
                    // onto it, e.g. "~/upload/data/" plus "countrydetails.xml".
                    utils.validateFolder(Server.MapPath(workingFolder));

                    // Same inner-text handling as GetCountriesViaWebService: the file is
                    // overwritten on each call and then parsed back into the returned DataSet.
                    utils.ConvertStringtoHTMLFile(doc.InnerText, Server.MapPath(workingFolder + xmlFileName));
                    _ds = utils.ConvertXMLToDataSet(Server.MapPath(workingFolder), xmlFileName);
                }
            }
        }
        catch (Exception error)
        {
            exception.HandleException("Releases:", System.Reflection.MethodInfo.GetCurrentMethod().Name, error.Message, Session["release"]);
            Response.Redirect("/error", false);
        }

        return _ds;

    }
    #endregion HelperMethods

    //  File System Controls
    #region FileSystemControls
    private void UploadFiles(ref oSetup _Setup)
    {
        try
        {
            // Each uploaded file is kept only if its extension maps to an image/ MIME type on a
            // dummy "logo" name, e.g. ".png" maps to image/png and is kept, ".pdf" maps to
            // application/pdf and is skipped, and a file with no extension is skipped.
            if(radImageUpload.UploadedFiles.Count > 0)
            {
                foreach (Telerik.Web.UI.UploadedFile file in radImageUpload.UploadedFiles)
                {
                    string extension = Path.GetExtension(file.FileName);
                    if (string.IsNullOrEmpty(extension) || !System.Web.MimeMapping.GetMimeMapping("logo" + extension).StartsWith("image/", StringComparison.OrdinalIgnoreCase))
                        continue;

                    // The stored name is nine characters from utils.RandomString plus the original
                    // extension, so the client's file name is never used on disk; with several
                    // accepted files, each is saved and logoUploaded ends up naming the last one.
                    _Setup.logoUploaded = utils.RandomString(9, true) + extension;
                    
                    string fileName = _Setup.logoUploaded;                    
                    string exportPath = Server.MapPath("~/upload/image/");
                    utils.validateFolder(exportPath);
                    file.SaveAs(exportPath + fileName);
                }
            }

            
        }
        catch (Exception error)
        {
            // Logged under "Promotions:" rather than "Setup:".
            exception.HandleException("Promotions:", System.Reflection.MethodInfo.GetCurrentMethod().Name, error.Message, Session["user"]);
            Response.Redirect("/error", false);
        }
    }
    #endregion FileSystemControls

    //  Page Events
    #region PageEvents
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // Without a valid "user" session the visitor is sent to /admin and nothing else runs.
            if (utils.verifySession("user"))
            {
                oUser _user = (oUser)Session["user"];
                // All loading happens only on the first request; postbacks rely on view state for
                // the controls and on Session["Setup"] for the record.
                if (!Page.IsPostBack)
                {
                    BindVersions();

                    oSetup _setup = new oSetup();
                    // Takes the first setup record returned; if there is none, the blank oSetup
                    // created above is shown and stored.
                    foreach (oSetup _set in xData.GetTypedCollection("recId", _setup.GetType(), "", "pal_", false))
                    {
                        _setup = _set;
                        break;
                    }

                    // Defaults to "not registered"; PopulatePageFormValues later overrides this
                    // from the record.
                    rbVatRegistered.SelectedIndex = 1;
                    ToggleVatRegistrationField();
                    LoadBusinessTypes();

                    // The dropdown sources must be filled before PopulatePageFormValues, because
                    // it can only select stored values that FindByValue finds in the lists.
                    GetCountriesViaWebService();
                    GetCountryTimeZoneByCountrySelected();
                    BindUnboundDropdowns();
                    LoadBanks();

                    PopulatePageFormValues(ref _setup);
                    // Needs ddlCountries to hold an item, since SelectedItem is read directly;
                    // runs after populate so it uses the stored country when present.
                    GetCountryDetailsByCountrySelected(ddlCountries.SelectedItem.Text);

                    // This session copy is the base object that btnSave_Click and
                    // btnGetVersion_Click modify and write back.
                    Session["Setup"] = _setup;

                    // The customers and releases controls are shown only when the setup code is
                    // "EVOL-1", the user has isSetup, and the licence fetched for the setup's key
                    // has the same customerCode; that same branch also disables the get-version
                    // button.
                    if (_setup.code == "EVOL-1" && _user.isSetup)
                    {
                        oLicence _licence = licenceHandler.GetLicence(_setup.licenceKey);
                        if (_licence.customerCode == _setup.code)
                        {
                            btnCustomers.Visible = true;
                            lnkReleases.Visible = true;
                        }
                        else
                        {
                            btnCustomers.Visible = false;
                            lnkReleases.Visible = false;
                        }

                        btnGetVersion.Enabled = false;
                        // Restyles the disabled button with the default look.
                        btnGetVersion.CssClass = "btn btn-default";
                    }
                    else
                    {
                        btnCustomers.Visible = false;
                        lnkReleases.Visible = false;
                    }
                }
            }
            else Response.Redirect("/admin", false);

        }
        catch (Exception error)
        {
            exception.HandleException("Setup:", System.Reflection.MethodInfo.GetCurrentMethod().Name, error.Message, Session["user"]);
            Response.Redirect("/error", false);
        }
    }

    #endregion PageEvents

    //  Trigger Events
    #region TriggerEvents

    protected void btnCustomers_Click(object sender, EventArgs e)
    {
        try
        {
            Response.Redirect("/Admin_Customers.aspx", false);
        }
        catch (Exception error)
        {
            exception.HandleException("Setup:", System.Reflection.MethodInfo.GetCurrentMethod().Name, error.Message, Session["user"]);
            Response.Redirect("/error", false);
        }
    }

    protected void lnkReleases_Click(object sender, EventArgs e)
    {
        try
        {
            Response.Redirect("/Admin_Releases.aspx", false);
        }
        catch (Exception error)
        {
            exception.HandleException("Setup:", System.Reflection.MethodInfo.GetCurrentMethod().Name, error.Message, Session["user"]);
            Response.Redirect("/error", false);
        }
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        oSetup _setup = new oSetup();
        try
        {
            // Without a "Setup" session entry the click does nothing.
            if (utils.verifySession("Setup"))
            {
                _setup = (oSetup)Session["Setup"];

                SavePageFormValues(ref _setup);
                // SavePageFormValues swallows its own exceptions and only queues a redirect, so a
                // set RedirectLocation means the copy failed and the record must not be written.
                if (Response.RedirectLocation != null) return;

                if (xData.UpdateTyped("recId", _setup.recId.ToString(), _setup.GetType(), _setup, "pal_", false))
                {
                    // The session copy is refreshed only after a successful update.
                    Session["Setup"] = _setup;
                    //  Update the customer details as well
                    ArrayList _customerList = xData.GetTypedByCriteriaSpecific("recId", typeof(oCustomer), "code,licenceKey,isActive", _setup.code + "," + _setup.licenceKey + ",1", "code", "pal_");
                    // Contact fields come from the saved setup, but the rest are read straight
                    // from the controls; here the dropdowns use Value where the setup used Text,
                    // and the bank uses Text. The VAT flag, VAT rate and time zone are not copied
                    // to customers.
                    foreach (oCustomer _customer in _customerList)
                    {
                        _customer.name = _setup.name;
                        _customer.surname = _setup.surname;
                        _customer.email = _setup.email;
                        _customer.tel = _setup.tel;
                        _customer.dateUpdated = System.DateTime.Now;


                        //  Changes to this will not count towards your licence
                        _customer.contactMobile = txtMobileNumber.Value;
                        _customer.typeOfBusiness = ddlBusinessType.SelectedItem.Value;
                        _customer.country = ddlCountries.SelectedItem.Value;
                        _customer.countryCode = txtCountryCode.Value;
                        _customer.postalStreet = txtStreetName_Postal.Value;
                        _customer.postalSuburb = txtSuburbName_Postal.Value;
                        _customer.postalCity = txtCity_Postal.Value;
                        _customer.postalCode = txtPostalCode_Postal.Value;

                        _customer.vatRegistrationNumber = txtVatRegNumber.Value;
                        _customer.financialYearEnd = ddlFinancialYearEnd.SelectedItem.Value;
                        _customer.vatPeriodStartMonth = ddlVatPeriodStartMonth.SelectedItem.Value;

                        _customer.physicalStreet = txtStreetName_Physical.Value;
                        _customer.physicalSuburb = txtSuburbName_Physical.Value;
                        _customer.physicalCity = txtCityName_Physical.Value;
                        _customer.physicalCode = txtPostalCode_Physical.Value;
                        _customer.bankName = ddlBank.SelectedItem.Text;
                        _customer.bankAccountNumber = txtBankAccountNumber.Value;
                        _customer.bankBranch = txtBankBranch.Value;
                        _customer.bankBranchCode = txtBankBranchCode.Value;
                        _customer.bankSwift = txtBankSwift.Value;
                        // Each customer's update result is not checked, so the success message
                        // depends only on the setup update.
                        xData.UpdateTyped("recId", _customer.recId.ToString(), _customer.GetType(), _customer, "pal_", true);
                    }

                    pnlResult.Visible = true;
                    lblResult.Text = "your changes were updated successfully.";
                }

            }
        }
        catch (Exception error)
        {
            exception.HandleException("Setup:", System.Reflection.MethodInfo.GetCurrentMethod().Name, error.Message, Session["user"]);
            Response.Redirect("/error", false);
        }

    }

    protected void btnGetVersion_Click(object sender, EventArgs e)
    {
        try
        {
            if (utils.verifySession("Setup"))
            {
                oSetup _setup = (oSetup)Session["Setup"];

                // The licence is validated against the session setup's customer, key, licence date
                // and code before anything is downloaded.
                oResult _result = licenceHandler.ValidateLicence(_setup.customer, _setup.licenceKey, _setup.licenceDate, _setup.code);
                if (_result.successful)
                {
                    // Runs once per customer with the setup's code; each active one triggers the
                    // full download and apply, an inactive one shows the inactive message, and
                    // lblResult keeps whichever message was written last.
                    foreach (oCustomer _customer in xData.GetTypedByCriteriaSpecific("recId", typeof(oCustomer), "code", _setup.code, "customer", "pal_"))
                    {
                        if (_customer.isActive)
                        {
                            // The selected version names the working folder, e.g. version "2.1"
                            // uses ~/release/2.1/.
                            string selectedReleaseVersion = ddVersions.SelectedValue;
                            utils.validateFolder(Server.MapPath("~/release/" + selectedReleaseVersion + "/"));
                            string downloadPath = Server.MapPath("~/release/" + selectedReleaseVersion + "/");

                            //  Scripts
                            byte[] buffer = xData.GetVersion(_setup.code, _setup.licenceKey, selectedReleaseVersion, "scripts.zip");
                            // FileMode.Create truncates any earlier scripts.zip before the
                            // downloaded bytes are written.
                            using (Stream instream = new FileStream(downloadPath + "scripts.zip", FileMode.Create, FileAccess.Write))
                                instream.Write(buffer, 0, buffer.Length);

                            ICSharpCode.SharpZipLib.Zip.FastZip fz = new ICSharpCode.SharpZipLib.Zip.FastZip();
                            // An empty file filter extracts every entry into the version folder
                            // next to the zip.
                            fz.ExtractZip(downloadPath + "scripts.zip", downloadPath, "");

                            //  Only work with .sql files
                            DirectoryInfo di = new System.IO.DirectoryInfo(downloadPath);
                            bool upgradeSuccess = true;
                            oEmail _email = new oEmail();
                            // Each .sql file is read, lines holding only GO are blanked (e.g. a
                            // line "  GO  " becomes empty) and the whole text runs as one query.
                            // The first failure marks the upgrade failed, attaches that file to
                            // the email and stops the loop, so later scripts do not run.
                            foreach (System.IO.FileInfo fileInfo in di.GetFiles("*.sql"))
                            {
                                //loop through all files
                                string qry = utils.ConvertHTMLFiletoString(fileInfo.FullName);
                                if (!xData.RunCustomQuery(Regex.Replace(qry, @"^\s*GO\s*$", "", RegexOptions.Multiline), false))
                                {
                                    upgradeSuccess = false;
                                    _email.Attachments.Add(fileInfo.FullName);
                                    //  send an email
                                    break;
                                }
                                // Only a script that ran successfully is deleted; a failed one
                                // stays on disk for the email attachment.
                                fileInfo.Delete();    //remove it and move to next
                            }

                            if (upgradeSuccess)
                            {
                                //  Files
                                buffer = xData.GetVersion(_setup.code, _setup.licenceKey, selectedReleaseVersion, "files.zip");
                                using (Stream instream = new FileStream(downloadPath + "files.zip", FileMode.Create, FileAccess.Write))
                                    instream.Write(buffer, 0, buffer.Length);
                                fz.ExtractZip(downloadPath + "files.zip", Server.MapPath("~"), "");


                                // The new version is set on the session setup and the customer,
                                // and the customer is written only if the setup update succeeded;
                                // the success message needs both updates to succeed.
                                _setup.versionNo = selectedReleaseVersion;
                                _setup.versionDate = System.DateTime.Now;
                                _customer.versionDate = _setup.versionDate;
                                _customer.versionNo = _setup.versionNo;
                                if (xData.UpdateTyped("recId", _setup.recId.ToString(), _setup.GetType(), _setup, "pal_", false))
                                {
                                    if (xData.UpdateTyped("recId", _customer.recId.ToString(), _customer.GetType(), _customer, "pal_", true))
                                    {
                                        pnlResult.Visible = true;
                                        lblResult.Text = "The upgrade was applied successfully.";
                                    }
                                }
                            }
                            else
                            {
                                // The failure template is merged with the setup's field codes,
                                // relative image paths and {WebAddress} are rewritten to the
                                // WebAddy setting, and the email goes to the support address with
                                // the failed script attached.
                                string emailBody = utils.ConvertHTMLFiletoString(Server.MapPath("~/templates/internal/UpgradeFailed.html"));
                                utils.MergeHTMData(ref emailBody, utils.BuildFieldCodeList(_setup, false));
                                emailBody = emailBody.Replace("src=\"/images", "src=\"" + System.Configuration.ConfigurationManager.AppSettings["WebAddy"] + "/images");
                                emailBody = emailBody.Replace("{WebAddress}", System.Configuration.ConfigurationManager.AppSettings["WebAddy"]);
                                _email.Subject = "Upgrade Failed - Script Error " + System.Configuration.ConfigurationManager.AppSettings["website"];
                                _email.toAddress = System.Configuration.ConfigurationManager.AppSettings["support"];
                                _email.fromAddress = System.Configuration.ConfigurationManager.AppSettings["from"];
                                _email.Body = emailBody;
                                communication.SendAnEmail(_email);

                                pnlResult.Visible = true;
                                lblResult.Text = "The upgrade was not successful, our team have been notified of this, we will be in touch promptly";
                            }
                        }
                        else
                        {
                            pnlResult.Visible = true;
                            lblResult.Text = "Your upgrade cannot be downloaded as your customer account is inactive, please contact our support desk for further assistance.";
                        }
                    }
                }
                else
                {
                    pnlResult.Visible = true;
                    lblResult.Text = "Your upgrade cannot be downloaded as your licence is not valid, please contact our support desk for further assistance.";
                }
            }

        }
        catch (Exception error)
        {
            exception.HandleException("Setup:", System.Reflection.MethodInfo.GetCurrentMethod().Name, error.Message, Session["user"]);
            Response.Redirect("/error", false);
        }
    }

    protected void btnReleaseNotes_Click(object sender, EventArgs e)
    {
        try
        {
            string version = ddVersions.SelectedValue;

            // Matches an available release with the selected version; for a match it fills the
            // heading and notes, refreshes the update panel and registers a startup script that
            // opens the modal. No match leaves the modal closed, and repeat registrations under
            // the same key and type are ignored.
            foreach (oRelease _release in xData.GetTypedByCriteriaSpecific("recId", typeof(oRelease), "isAvailable,versionNo", "1," + version, "versionNo DESC", "pal_"))
            {
                lblReleasNotesHeading.Text = "Version " + version + " Released: " + _release.versionDate.ToString("yyyy-MM-dd");
                lblReleaseNotes.Text = _release.ReleaseNotes;
                upReleaseNotes.Update();
                ScriptManager.RegisterStartupScript(this.Page, Page.GetType(), "myReleaseNotes", "$('#modReleaseNotes').modal();", true);
            }
        }
        catch (Exception error)
        {
            exception.HandleException("Setup:", System.Reflection.MethodInfo.GetCurrentMethod().Name, error.Message, Session["user"]);
            Response.Redirect("/error", false);
        }
    }

    protected void btnSameAsPostal_Click(object sender, EventArgs e)
    {
        // Copies the four postal address fields into the physical ones on the server; the city
        // controls are named differently on each side.
        txtStreetName_Physical.Value = txtStreetName_Postal.Value;
        txtSuburbName_Physical.Value = txtSuburbName_Postal.Value;
        txtCityName_Physical.Value = txtCity_Postal.Value;
        txtPostalCode_Physical.Value = txtPostalCode_Postal.Value;
    }

    protected void rbVatRegistered_SelectedIndexChanged(object sender, EventArgs e)
    {
        ToggleVatRegistrationField();
    }

    protected void ddlCountries_SelectedIndexChanged(object sender, EventArgs e)
    {
        string.IsNullOrWhiteSpace(ddlCountries.SelectedItem.Text);
    }

    #endregion TriggerEvents

}
