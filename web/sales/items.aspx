<%@ Page Language="C#" MasterPageFile="~/site.master" Title="Sales items" %>
<%@ Register TagPrefix="uc" TagName="items" Src="~/controls/sales/items.ascx" %>
<asp:Content ContentPlaceHolderID="main" runat="server"><uc:items ID="items" runat="server" /></asp:Content>
