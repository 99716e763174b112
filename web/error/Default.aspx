<%@ Page Language="C#" MasterPageFile="~/site.master" Title="Error" %>
<asp:Content ContentPlaceHolderID="main" runat="server"><h2>Something went wrong</h2><p>The error was logged.</p></asp:Content>
