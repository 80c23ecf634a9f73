/*
 * Web user controls for the pages: a client picker that pairs a group drop-down with a client id
 * box, a date picker that exposes its text box's text, and a plain Label subclass. The client
 * picker fills its groups from tblClient and checks a client and group pair against the same
 * table.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using FT.GenericBL;

public class UserControls_ClientIdUC : UserControl
{
    protected DropDownList ddlGroupId;
    protected TextBox txtClientId;

    public DropDownList GroupIdControl { get { return ddlGroupId; } }
    public TextBox ClientIdControl { get { return txtClientId; } }
    public string GroupId { get { return ddlGroupId.SelectedValue; } }
    public string ClientId { get { return txtClientId.Text; } }

    public void BindGroupId()
    {
        ddlGroupId.Items.Clear();
        ddlGroupId.AppendDataBoundItems = true;
        // The placeholder has an empty value and sits at index 0. It survives DataBind because
        // AppendDataBoundItems is true, and ClearFields relies on it being at that index.
        ddlGroupId.Items.Add(new ListItem("Select", ""));
        ddlGroupId.DataSource = DBManager.ExecuteDataset(GenericConfigManager.WEBADMIN_CONN_STRING, "SELECT DISTINCT sGroupId FROM tblClient ORDER BY sGroupId");
        ddlGroupId.DataTextField = "sGroupId";
        ddlGroupId.DataValueField = "sGroupId";
        ddlGroupId.DataBind();
    }

    public bool ValidateClientId(string strClientId, string strGroupId)
    {
        // True only when a tblClient row has both this client id and this group id.
        return DBManager.ExecuteDataset(GenericConfigManager.WEBADMIN_CONN_STRING, "SELECT 1 FROM tblClient WHERE sClientId = @p0 AND sGroupId = @p1", strClientId, strGroupId).Tables[0].Rows.Count > 0;
    }

    public void ClearFields()
    {
        ddlGroupId.SelectedIndex = 0;
        txtClientId.Text = string.Empty;
    }
}

public class DateTimePickerUC : UserControl
{
    protected TextBox txtDate;

    public string Text { get { return txtDate.Text; } set { txtDate.Text = value; } }
}

namespace FTWebControl
{
    public class FTWebLabel : Label { }
}
