<%@ Page Language="C#" MasterPageFile="~/site.master" Title="Sign in" AutoEventWireup="true" CodeFile="Default.aspx.cs" Inherits="admin_Default" %>
<asp:Content ContentPlaceHolderID="main" runat="server">
    <h2>Sign in</h2>
    <asp:Panel ID="pnlResult" runat="server" Visible="false" CssClass="alert alert-danger"><asp:Label ID="lblResult" runat="server" /></asp:Panel>
    <div class="form-group"><label>Email</label><input type="text" id="txtEmail" runat="server" class="form-control" /></div>
    <div class="form-group"><label>Password</label><input type="password" id="txtPassword" runat="server" class="form-control" /></div>
    <asp:Button ID="btnSignIn" runat="server" Text="Sign in" CssClass="btn btn-primary" OnClick="btnSignIn_Click" />
</asp:Content>
