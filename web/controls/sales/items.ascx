<%@ Control Language="C#" AutoEventWireup="true" CodeFile="items.ascx.cs" Inherits="controls_sales_items" %>
<h2>Sales items</h2>
<asp:Panel ID="pnlResult" runat="server" Visible="false" CssClass="alert alert-info"><asp:Label ID="lblResult" runat="server" /></asp:Panel>
<asp:Panel ID="pnlItemList" runat="server">
    <asp:Button ID="btnNewItem" runat="server" Text="New item" CssClass="btn btn-primary" OnClick="btnNewItem_Click" />
    <table class="table">
        <tr><th>Code</th><th>Description</th><th>Type</th><th></th></tr>
        <asp:Repeater ID="rptItems" runat="server">
            <ItemTemplate>
                <tr>
                    <td><%# Eval("code") %></td>
                    <td><%# Eval("description") %></td>
                    <td><%# Eval("itemTypeDescription") %></td>
                    <td>
                        <asp:LinkButton ID="lnkEdit" runat="server" Text="Edit" CommandArgument='<%# Eval("recId") %>' OnClick="lnkEdit_Click" />
                        <asp:LinkButton ID="lnkRemove" runat="server" Text="Remove" CommandArgument='<%# Eval("recId") %>' OnClick="lnkRemove_Click" />
                    </td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
</asp:Panel>
<asp:Panel ID="pnlItemPage" runat="server" Visible="false">
    <div class="form-group"><label>Code</label><input type="text" id="txtCode" runat="server" class="form-control" /></div>
    <div class="form-group"><label>Description</label><input type="text" id="txtDescription" runat="server" class="form-control" /></div>
    <div class="form-group"><label>Type</label><asp:DropDownList ID="ddItemTypes" runat="server" CssClass="form-control" /></div>
    <div class="form-group"><label>Comments</label><input type="text" id="txtComments" runat="server" class="form-control" /></div>
    <div class="form-group"><label>Unit of measure</label><input type="text" id="txtUnitMeasure" runat="server" class="form-control" /></div>
    <div class="form-group"><label>Buy price excl.</label><input type="text" id="txtBuyPrice" runat="server" class="form-control" /></div>
    <div class="form-group"><label>Sell price excl.</label><asp:TextBox ID="txtSellPriceExcl" runat="server" AutoPostBack="true" OnTextChanged="txtSellPriceExcl_TextChanged" CssClass="form-control" /></div>
    <div class="form-group"><label>Sell price incl.</label><asp:TextBox ID="txtSellPriceIncl" runat="server" AutoPostBack="true" OnTextChanged="txtSellPriceIncl_TextChanged" CssClass="form-control" /></div>
    <asp:Button ID="btnSave" runat="server" Text="Save" CssClass="btn btn-primary" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" CssClass="btn btn-default" OnClick="btnCancel_Click" />
</asp:Panel>
