/*
 * Lists sales items in a repeater and edits one item in a form panel, switching between the two
 * panels. On first load it binds the item list and the active item types. Edit loads a record into
 * the form and keeps it in Session["Item"], and New clears that entry. Save updates the record
 * when Session["Item"] is set, and otherwise inserts after a duplicate-code check. Two text-change
 * handlers keep the excl and incl sell prices in step with the active setup's VAT settings, and
 * errors redirect to /error without ending the request.
 */
using System;
using System.Collections;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using framework_business;
using framework_library;

public partial class controls_sales_items : System.Web.UI.UserControl
{
	/// <summary>
	/// Binds every sales item joined to its type row, so each row carries the type name as
	/// itemTypeDescription. Because the join is inner, items whose type has no matching row are
	/// left out. This runs on first load and again after each save, delete or cancel.
	/// </summary>
	private void BindItemData()
	{
		try
		{
			DataTable _dataSource = xData.GetCustomTypedTable("SELECT I.*, T.itemType itemTypeDescription FROM pal_SalesItem I JOIN pal_SalesItemType T ON T.recId = I.itemType");
			rptItems.DataSource = _dataSource;
			rptItems.DataBind();
		}
		catch (Exception _e)
		{
			exception.HandleException("Item:", System.Reflection.MethodBase.GetCurrentMethod().Name, _e.Message, Session["Item"]);
			// Passing false lets the request continue instead of aborting it, so btnSave_Click
			// checks RedirectLocation to learn that a step failed.
			Response.Redirect("/error", false);
		}
	}
	
	/// <summary>
	/// Only types with isActive = 1 are bound; the text is the type name and the value is its
	/// recId, which SavePageFormValues parses back as an int.
	/// </summary>
	private void BindItemTypes()
	{
		try
		{
			DataTable _dataSource =xData.GetTypedByCriteriaSpecificTable("recId", typeof(oSalesItemType), "isActive", "1", "", "pal_");
			ddItemTypes.DataSource = _dataSource;
			ddItemTypes.DataTextField = "itemType";
			ddItemTypes.DataValueField = "recId";
			ddItemTypes.DataBind();
		}
		catch (Exception _e)
		{
			exception.HandleException("Item:", System.Reflection.MethodBase.GetCurrentMethod().Name, _e.Message, Session["Item"]);
			Response.Redirect("/error", false);
		}
	}
	
	private void PopulatePageFormValues(ref oSalesItem _Item)
	{
		try
		{
			txtCode.Value = _Item.code;
			txtDescription.Value = _Item.description;
			// The first type is the default, and the item's own type is selected only if it is in
			// the list, so an item whose type is inactive shows the first active type instead.
			ddItemTypes.SelectedIndex = 0;
			if (ddItemTypes.Items.FindByValue(_Item.itemType.ToString()) != null)
				ddItemTypes.SelectedValue = _Item.itemType.ToString();
			txtComments.Value = _Item.comments;
			txtUnitMeasure.Value = _Item.unitMeasure;
			txtBuyPrice.Value = utils.returnFormattedDecimal(Convert.ToString(_Item.BuyPriceExcl), false);
			txtSellPriceExcl.Text = utils.returnFormattedDecimal(Convert.ToString(_Item.SellPriceExcl), false);
			txtSellPriceIncl.Text = utils.returnFormattedDecimal(Convert.ToString(_Item.SellPriceIncl), false);
		}
		catch (Exception _e)
		{
			exception.HandleException("Item:", System.Reflection.MethodBase.GetCurrentMethod().Name, _e.Message, 0);
			Response.Redirect("/error", false);
		}
	}
	
	/// <summary>
	/// A price that fails to parse is stored as 0, since TryParse outputs zero on failure; for
	/// example "12x" saves 0 without any message. An empty type list makes Int32.Parse throw, which
	/// is handled by the catch below.
	/// </summary>
	private void SavePageFormValues(ref oSalesItem _Item)
	{
		try
		{
			_Item.code = txtCode.Value;
			_Item.description = txtDescription.Value;
			_Item.itemType = Int32.Parse(ddItemTypes.SelectedValue);
			_Item.comments = txtComments.Value;
			_Item.unitMeasure = txtUnitMeasure.Value;
			decimal _BuyPriceExcl = new decimal(0);
			decimal.TryParse(txtBuyPrice.Value, out _BuyPriceExcl);
			_Item.BuyPriceExcl = _BuyPriceExcl;
			decimal _SellPriceExcl = new decimal(0);
			decimal.TryParse(txtSellPriceExcl.Text, out _SellPriceExcl);
			_Item.SellPriceExcl = _SellPriceExcl;
			decimal _SellPriceIncl = new decimal(0);
			decimal.TryParse(txtSellPriceIncl.Text, out _SellPriceIncl);
			_Item.SellPriceIncl = _SellPriceIncl;
		}
		catch (Exception _e)
		{
			exception.HandleException("Item:", System.Reflection.MethodBase.GetCurrentMethod().Name, _e.Message, 0);
			Response.Redirect("/error", false);
		}
	}
	
	/// <summary>
	/// Unknown names leave both panels as they are, but the result message is hidden in every case.
	/// </summary>
	private void TogglePanels(string panelName)
	{
		switch (panelName)
		{
			case "pnlItemPage":
				this.pnlItemPage.Visible = true;
				this.pnlItemList.Visible = false;
				break;
			case "pnlItemList":
				this.pnlItemPage.Visible = false;
				this.pnlItemList.Visible = true;
				break;
			default:
				break;
		}
		this.pnlResult.Visible = false;
	}
	
    protected void Page_Load(object sender, EventArgs e)
    {
		try
		{
			// On postbacks the repeater and drop-down keep their items through view state, so they
			// are bound only once here.
			if (!this.Page.IsPostBack)
			{
				BindItemData();
				BindItemTypes();
			}
		}
		catch (Exception _e)
		{
			exception.HandleException("Item:", System.Reflection.MethodBase.GetCurrentMethod().Name, _e.Message, Session["Item"]);
			Response.Redirect("/error", false);
		}
	}
	
	protected void btnNewItem_Click(Object sender, EventArgs e)
	{
		try
		{
			this.TogglePanels("pnlItemPage");
			Session["ItemId"] = 0;
			// Clearing Session["Item"] is what sends the next save down the insert path.
			utils.disposeSession("Item");
			oSalesItem _Item = new oSalesItem();
			this.PopulatePageFormValues(ref _Item);
			this.txtCode.Disabled = false;
		}
		catch (Exception _e)
		{
			exception.HandleException("Item:", System.Reflection.MethodBase.GetCurrentMethod().Name, _e.Message, Session["Item"]);
			Response.Redirect("/error", false);
		}
	}
	
	/// <summary>
	/// CommandArgument holds the item's recId, and only the first matching record is used. If none
	/// matches, the form keeps its previous values, but the edit panel still opens.
	/// </summary>
	protected void lnkEdit_Click(Object sender, EventArgs e)
	{
		oSalesItem _Item = new oSalesItem();
		
		ArrayList _selectCollection;
		try
		{
			if (sender.GetType() == typeof(LinkButton))
			{
				int _itemId = Int32.Parse(((LinkButton)sender).CommandArgument);
				if (_itemId > 0)
				{
					Session["ItemId"] = _itemId;
					_selectCollection = xData.GetTypedByCriteriaSpecific("recId", typeof(oSalesItem), "recId", _itemId.ToString(), "", "pal_");
					foreach (oSalesItem _tItem in _selectCollection)
					{
						_Item = _tItem;
						this.PopulatePageFormValues(ref _Item);
						// The code is locked once a record exists, and the lock is also applied
						// after a successful insert.
						this.txtCode.Disabled = true;
						Session["Item"] = _Item;
						break;
					}
					this.TogglePanels("pnlItemPage");
				}
			}
		}
		catch (Exception _e)
		{
			exception.HandleException("Item:", System.Reflection.MethodBase.GetCurrentMethod().Name, _e.Message, Session["Item"]);
			Response.Redirect("/error", false);
		}
	}
	
	/// <summary>
	/// Tariff rates whose procedureCode equals the item's code are deleted first. The item row is
	/// deleted only if that call returns true; otherwise nothing is removed from the item table and
	/// no message is shown.
	/// </summary>
	protected void lnkRemove_Click(Object sender, EventArgs e)
	{
		try
		{
			if (sender.GetType() == typeof(LinkButton))
			{
				int _itemId = Int32.Parse(((LinkButton)sender).CommandArgument);
				ArrayList _Items = xData.GetTypedByCriteriaSpecific("recId", typeof(oSalesItem), "recId", _itemId.ToString(), "", "pal_");
				foreach (oSalesItem _Item in _Items)
				{
					if (xData.DeleteTyped("procedureCode", _Item.code, typeof(oTariffRate), "pal_"))
					{
						if (xData.DeleteTyped("recId", _itemId.ToString(), typeof(oSalesItem), "pal_"))
						{
							this.BindItemData();
							this.pnlResult.Visible = true;
							this.lblResult.Text = "the selected Item was deleted successfully.";
						}
					}
				}
			}
		}
		catch (Exception _e)
		{
			exception.HandleException("Item:", System.Reflection.MethodBase.GetCurrentMethod().Name, _e.Message, Session["Item"]);
			Response.Redirect("/error", false);
		}
	}
	
	protected void btnCancel_Click(Object sender, EventArgs e)
{
		try
		{
			Session["ItemId"] = 0;
			utils.disposeSession("Item");
			this.BindItemData();
			this.TogglePanels("pnlItemList");
		}
		catch (Exception _e)
		{
			exception.HandleException("Item:", System.Reflection.MethodBase.GetCurrentMethod().Name, _e.Message, Session["Item"]);
			Response.Redirect("/error", false);
		}
	}
	
	protected void btnSave_Click(Object sender, EventArgs e)
	{
		oSalesItem _Item = new oSalesItem();

		try
		{
			// Session["Item"] is present after an edit or a successful insert, so its presence
			// selects an update rather than an insert.
			if (utils.verifySession("Item"))
			{
				_Item = (oSalesItem)Session["Item"];
				this.SavePageFormValues(ref _Item);
				// SavePageFormValues catches its own errors and redirects, so a set
				// RedirectLocation stops the write here.
				if (Response.RedirectLocation != null) return;
				if (xData.UpdateTyped("recId", _Item.recId.ToString(), typeof(oSalesItem), _Item, "pal_"))
				{
					Session["ItemId"] = _Item.recId;
					Session["Item"] = _Item;
					this.BindItemData();
					this.pnlResult.Visible = true;
					this.lblResult.Text = "your changes were updated successfully.";
				}
			}
			else
			{
				// The duplicate check uses the code typed in the form; a match shows a message and
				// nothing is saved.
				if (!xData.VerifyExists("recId", typeof(oSalesItem), "code", this.txtCode.Value, "", "pal_"))
				{
					this.SavePageFormValues(ref _Item);
					if (Response.RedirectLocation != null) return;
					// SaveTyped returns the new recId, and a value of 0 or less is treated as
					// failure, with no message shown.
					_Item.recId = xData.SaveTyped("recId", typeof(oSalesItem), _Item, "pal_");
					if (_Item.recId > 0)
					{
						Session["ItemId"] = _Item.recId;
						Session["Item"] = _Item;
						this.BindItemData();
						this.pnlResult.Visible = true;
						this.lblResult.Text = "your Item was created successfully.";
						this.txtCode.Disabled = true;
					}
				}
				else
				{
					this.pnlResult.Visible = true;
					this.lblResult.Text = "An Item with this code already exists on the system";
				}
			}
		}
		catch (Exception _e)
		{
			exception.HandleException("Item:", System.Reflection.MethodBase.GetCurrentMethod().Name, _e.Message, Session["Item"]);
			Response.Redirect("/error", false);
		}
	}
	
	/// <summary>
	/// When the setup is VAT registered, the incl price is computed through CalculateVAT with false
	/// and formatted as N2; for example, 1234.5 becomes "1,234.50" in en-US. When it is not
	/// registered, the text is copied unchanged, so "100" becomes "100".
	/// </summary>
	protected void txtSellPriceExcl_TextChanged(object sender, EventArgs e)
	{
		
		string SellInc = txtSellPriceExcl.Text;
		oSetup _Setup = (oSetup)xData.GetTypedByCriteriaSpecific("recId", typeof(oSetup), "isActive", "1", "", "pal_")[0];
		if (_Setup.vatRegistered)
		{
			decimal value = new decimal(0);
			decimal.TryParse(txtSellPriceExcl.Text, out value);
			SellInc = utils.CalculateVAT(_Setup.vatRate, value, false).ToString("N2");
		}
		txtSellPriceIncl.Text = SellInc;
	}
	
	/// <summary>
	/// This mirrors the handler above, but calls CalculateVAT with true and writes the result to
	/// the excl field.
	/// </summary>
	protected void txtSellPriceIncl_TextChanged(object sender, EventArgs e)
	{
		string SellExc = txtSellPriceIncl.Text;
		oSetup _Setup = (oSetup)xData.GetTypedByCriteriaSpecific("recId", typeof(oSetup), "isActive", "1", "", "pal_")[0];
		if (_Setup.vatRegistered)
		{
			decimal value = new decimal(0);
			decimal.TryParse(txtSellPriceIncl.Text, out value);
			SellExc = utils.CalculateVAT(_Setup.vatRate, value, true).ToString("N2");
		}
		txtSellPriceExcl.Text = SellExc;
	}
}
