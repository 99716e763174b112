<%@ Page Language="C#" MasterPageFile="~/site.master" Title="Company setup" %>
<%@ Register TagPrefix="uc" TagName="setup" Src="~/controls/admin/setup.ascx" %>
<asp:Content ContentPlaceHolderID="main" runat="server"><uc:setup ID="setup" runat="server" /></asp:Content>
