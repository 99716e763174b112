<%@ Control Language="C#" AutoEventWireup="true" CodeFile="setup.ascx.cs" Inherits="controls_admin_setup" %>
<%@ Register Assembly="Telerik.Web.UI" Namespace="Telerik.Web.UI" TagPrefix="telerik" %>
<h2>Company setup</h2>
<asp:Panel ID="pnlResult" runat="server" Visible="false" CssClass="alert alert-info"><asp:Label ID="lblResult" runat="server" /></asp:Panel>
<div class="row">
    <div class="form-group col-sm-6"><label>Company</label><input type="text" id="txtCustomer" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>Name</label><input type="text" id="txtName" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>Surname</label><input type="text" id="txtSurname" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>Email</label><input type="text" id="txtEmail" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>Telephone</label><input type="text" id="txtTel" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>Mobile</label><input type="text" id="txtMobileNumber" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>Licensed on</label><input type="text" id="txtLicensedDate" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>Version</label><input type="text" id="txtVersion" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>Version date</label><input type="text" id="txtversionDate" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>Latest version</label><input type="text" id="txtLatestVersion" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>Releases</label><asp:DropDownList ID="ddVersions" runat="server" CssClass="form-control" />
        <asp:Button ID="btnReleaseNotes" runat="server" Text="Release notes" CssClass="btn btn-default" OnClick="btnReleaseNotes_Click" />
        <asp:Button ID="btnGetVersion" runat="server" Text="Get version" CssClass="btn btn-primary" OnClick="btnGetVersion_Click" />
        <asp:Button ID="btnCustomers" runat="server" Text="Customers" CssClass="btn btn-default" OnClick="btnCustomers_Click" />
        <asp:LinkButton ID="lnkReleases" runat="server" Text="Releases" OnClick="lnkReleases_Click" /></div>
    <div class="form-group col-sm-6"><label>Country</label><asp:DropDownList ID="ddlCountries" runat="server" CssClass="form-control" OnSelectedIndexChanged="ddlCountries_SelectedIndexChanged" /></div>
    <div class="form-group col-sm-6"><label>Type of business</label><asp:DropDownList ID="ddlBusinessType" runat="server" CssClass="form-control" /></div>
    <div class="form-group col-sm-6"><label>Country code</label><input type="text" id="txtCountryCode" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>Currency code</label><input type="text" id="txtCurrencyCode" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>Time zone</label><asp:DropDownList ID="ddlTimeZone" runat="server" CssClass="form-control" /></div>
    <div class="form-group col-sm-6"><label>Postal street</label><input type="text" id="txtStreetName_Postal" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>Postal suburb</label><input type="text" id="txtSuburbName_Postal" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>Postal city</label><input type="text" id="txtCity_Postal" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>Postal code</label><input type="text" id="txtPostalCode_Postal" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>VAT registered</label><asp:RadioButtonList ID="rbVatRegistered" runat="server" RepeatDirection="Horizontal" OnSelectedIndexChanged="rbVatRegistered_SelectedIndexChanged"><asp:ListItem Text="Yes" /><asp:ListItem Text="No" /></asp:RadioButtonList></div>
    <div class="form-group col-sm-6"><label>VAT registration number</label><input type="text" id="txtVatRegNumber" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>VAT rate</label><input type="text" id="txtVatRate" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>Financial year end</label><asp:DropDownList ID="ddlFinancialYearEnd" runat="server" CssClass="form-control" /></div>
    <div class="form-group col-sm-6"><label>VAT period start month</label><asp:DropDownList ID="ddlVatPeriodStartMonth" runat="server" CssClass="form-control" /></div>
    <div class="col-sm-12"><asp:Button ID="btnSameAsPostal" runat="server" Text="Same as postal" CssClass="btn btn-default" OnClick="btnSameAsPostal_Click" /></div>
    <div class="form-group col-sm-6"><label>Physical street</label><input type="text" id="txtStreetName_Physical" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>Physical suburb</label><input type="text" id="txtSuburbName_Physical" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>Physical city</label><input type="text" id="txtCityName_Physical" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>Physical code</label><input type="text" id="txtPostalCode_Physical" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>Bank</label><asp:DropDownList ID="ddlBank" runat="server" CssClass="form-control" /></div>
    <div class="form-group col-sm-6"><label>Account number</label><input type="text" id="txtBankAccountNumber" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>Branch</label><input type="text" id="txtBankBranch" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>Branch code</label><input type="text" id="txtBankBranchCode" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>Swift</label><input type="text" id="txtBankSwift" runat="server" class="form-control" /></div>
    <div class="form-group col-sm-6"><label>Logo</label> <asp:Label ID="lblCurrentGallery" runat="server" /><telerik:RadAsyncUpload ID="radImageUpload" runat="server" /><asp:Image ID="imgGalleryPreview" runat="server" /></div>
</div>
<asp:Button ID="btnSave" runat="server" Text="Save" CssClass="btn btn-primary" OnClick="btnSave_Click" />
<asp:UpdatePanel ID="upReleaseNotes" runat="server" UpdateMode="Conditional"><ContentTemplate>
    <div id="modReleaseNotes" class="modal fade"><div class="modal-dialog"><div class="modal-content">
        <div class="modal-header"><h4><asp:Label ID="lblReleasNotesHeading" runat="server" /></h4></div>
        <div class="modal-body"><asp:Label ID="lblReleaseNotes" runat="server" /></div>
        <div class="modal-footer"><button type="button" class="btn btn-default" data-dismiss="modal">Close</button></div>
    </div></div></div>
</ContentTemplate></asp:UpdatePanel>
