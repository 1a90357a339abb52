/*
 * Maintains POS password records (user ID, password, name, void flag and store code) through one
 * DevExpress grid, with the records limited to the logged-in user's store when that user has one.
 * Page_Load checks menu permission on the first request and sets the store filter on the data
 * sources on every request. The grid events then split the work. Editor and cell events lock the
 * key and audit fields and fill in the store name and void labels. InitNewRow, RowInserting and
 * RowUpdating copy the store from the template combo box and stamp the creator, while
 * RowValidating rejects empty fields and duplicate new accounts.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Drawing;

using DevExpress.Web.ASPxDataView;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxCallbackPanel;
using DevExpress.Web.ASPxGridView;
using DevExpress.Web;

/// <summary>
/// The page reads LoginUserId and LoginUserName from Session, so it implements
/// IRequiresSessionState to keep session state available.
/// </summary>
public class ECR_PosPWSetup : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected ASPxHyperLink ASPxHyperLink1;
    protected ASPxGridView ASPxGridView1;
    protected DevExpress.Web.ASPxPanel.ASPxPanel ASPxPanel1;
    protected SqlDataSource SqlDataSource1;
    protected EntityDataSource edsPOS_passwd;
    protected EntityDataSource edsSYS_voidtype;
    protected EntityDataSource edsPOS_storedat;
    protected DevExpress.Web.ASPxTabControl.ASPxPageControl ASPxPageControl1;

    private int COSNT_SUCCEED = 0;
    private int COSNT_FAILURE = 1;

    private string COSNT_L1 = "1";
    private string COSNT_L2 = "2";
    private string COSNT_L3 = "3";

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }
    /// <summary>
    /// COSNT_USED is compared with VOID_CODE in HtmlDataCellPrepared: 0 shows "否" in black, and any
    /// other number shows "是" in red.
    /// </summary>
    private short COSNT_NOUSED = 1;
    private short COSNT_USED = 0;

    /// <summary>
    /// Starts the recursive search at the page itself.
    /// </summary>
    public T FindControl<T>(string id) where T : Control
    {
        return FindControl<T>(Page, id);
    }
    /// <summary>
    /// Depth-first search that returns the first control of type T whose ID matches without regard
    /// to case, so "cbNO_STORE" also matches "CBNO_STORE". Only controls that are not T are
    /// searched inside; a T with a different ID is skipped along with its children. When nothing
    /// matches, default(T), which is null, comes back.
    /// </summary>
    public static T FindControl<T>(Control startingControl, string id) where T : Control
    {
        //initialize result that will be returned
        T result = default(T);
        // A control with no children returns null at once, which ends the recursion at leaf
        // controls.
        if (startingControl.Controls.Count > 0)
        {
            //loop through all child controls of the control being searched
            for(int i = 0; i < startingControl.Controls.Count; i++)
            {
                //cache the current child control
                Control curControl = startingControl.Controls[i];
                //check to see if we have hit the control that is searched for
                if (curControl is T)
                {
                    //try to cast the current control as T
                    result = startingControl.Controls[i] as T;
                    //check to see if the control id is the same as the control id being searched for
                    if (String.Compare(id, result.ID, true) == 0)
                    {
                        break;
                    }
                    else
                    {
                        //set the result back to it's default value
                        result = default(T);
                    }
                }
                else
                {
                    //search the current child control for the control being searched for
                    result = FindControl<T>(curControl, id);
                    //check to see if the control has been found
                    if (result != null)
                    {
                        //break out of the loop
                        break;
                    }
                }
            }
        }
        //return the result (either the control or null)
        return result;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        #region -- Page Load --     
        mainlib.mainfunc mainObj = new mainlib.mainfunc();
        if (!Page.IsPostBack)
        {
            // A result of 0 from CheckUserMenu means no access to this menu, so the user is sent
            // to MainPage with the menu name in Sel, and return stops the rest of the load.
            if (mainObj.CheckUserMenu(Session["LoginUserId"].ToString(), "ECR_PosPWSetup") == 0)
            {
                Response.Redirect("MainPage.aspx?Sel=ECR_PosPWSetup");
                return;
            }

            // Setting the tab only on the first request lets postbacks keep whichever tab the user
            // picked.
            ASPxPageControl1.ActiveTabIndex = 0;
        }

        #region   -- 限制使用者只能查詢自己門市資料 --           
        // Runs on every request, postbacks included, so the store restriction is set again each
        // time before the data sources select.
        string strNO_STORE = mainObj.GetUserNO_STORE(Session["LoginUserId"].ToString());
        if (strNO_STORE.Length > 0)
        {            
                // Clearing first means the store code added next is the only where parameter on
                // each data source.
                edsPOS_storedat.WhereParameters.Clear();
                edsPOS_storedat.WhereParameters.Add("NO_STORE", TypeCode.String, strNO_STORE);
                edsPOS_storedat.Where = "it.NO_STORE = @NO_STORE";       
                edsPOS_passwd.WhereParameters.Clear();
                edsPOS_passwd.WhereParameters.Add("comcode", TypeCode.String, strNO_STORE);
                edsPOS_passwd.Where = "it.comcode = @comcode";               
        }
        else
        {
            strNO_STORE = mainObj.GetUserNO_STORE_HQ(Session["LoginUserId"].ToString());           
        }
        #endregion     

        #endregion
    }

    /// <summary>
    /// USER_ID can be typed only while a new row is being added. A null grid is handled like
    /// editing an existing row. CREATE_ID and CREATE_DT are always read-only because the server
    /// stamps them on init, insert and update.
    /// </summary>
    protected void ASPxGridView1_CellEditorInitialize(object sender, ASPxGridViewEditorEventArgs e)
    {
        string field = e.Column.FieldName;

        ASPxGridView grid = sender as ASPxGridView;
        if (grid == null || !grid.IsNewRowEditing)
        {
            if (field == "USER_ID"  )
            {
                e.Editor.ReadOnly = true;
                e.Editor.BackColor = Color.LightGray;
            }         
        }       
        if (field == "CREATE_ID" || field == "CREATE_DT" )
        {
            e.Editor.ReadOnly = true;
            e.Editor.BackColor = Color.LightGray;
        }     
    }
      
    protected void ASPxGridView1_HtmlDataCellPrepared(object sender, ASPxGridViewTableDataCellEventArgs e)
    {
        #region -- HtmlDataCellPrepared --

        mainlib.mainfunc mainObj = new mainlib.mainfunc();
        ASPxGridView grid = sender as ASPxGridView;
        if (grid != null)
        {            
            if (e.DataColumn.FieldName == "comcode")
            {
                // The comcode cell uses a template, so the store name goes into its labNO_STORE
                // label rather than into the cell text.
                ASPxLabel labNO_STORE = grid.FindRowCellTemplateControl(e.VisibleIndex, e.DataColumn, "labNO_STORE") as ASPxLabel;

                // A lookup object is filled with just the store code, and GetPOS_NM_STORE hands
                // back an object whose NM_STORE becomes the label text.
                dblib.cPOS_NM_STORE cPOS_NM_STORE_ = new dblib.cPOS_NM_STORE();
                cPOS_NM_STORE_.MsgId = "";
                cPOS_NM_STORE_.NO_STORE = mainObj.ISDBNULLT(e.CellValue.ToString());
                cPOS_NM_STORE_.NM_STORE = "";
                cPOS_NM_STORE_.KEY_TEXT = "";
                cPOS_NM_STORE_ = mainObj.GetPOS_NM_STORE(cPOS_NM_STORE_);
                labNO_STORE.Text = cPOS_NM_STORE_.NM_STORE;

                // This searches the whole grid and takes the first cbNO_STORE it meets, not one
                // tied to e.VisibleIndex.
                ASPxComboBox cb = FindControl<ASPxComboBox>(grid, "cbNO_STORE");
                if (cb != null)
                {
                    // A single option is selected directly. Otherwise the option whose value
                    // equals the cell's store code is selected, and if none equals it the
                    // selection is left as it was.
                    if (cb.Items.Count == 1)
                    {
                        cb.SelectedIndex = 0;
                    }
                    else
                    {
                        for (int i = 0; i < cb.Items.Count; i++)
                        {
                            string value_str = cb.Items[i].Value.ToString();

                            if (value_str.Equals(mainObj.ISDBNULLT(e.CellValue.ToString())))
                            {
                                cb.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                    // Existing rows keep their store, because the combo box is disabled unless a
                    // new row is being edited.
                    if (!ASPxGridView1.IsNewRowEditing)
                    {
                        cb.Enabled = false;
                    }
                }
            }

            if (e.DataColumn.FieldName == "VOID_CODE")
            {
                ASPxLabel labVOID_CODE = grid.FindRowCellTemplateControl(e.VisibleIndex, e.DataColumn, "labVOID_CODE") as ASPxLabel;
                // VOID_CODE must hold an integer string, because the flag is read with
                // Convert.ToInt32.
                int booltype = Convert.ToInt32(e.CellValue.ToString());
                if (booltype == COSNT_USED)
                {
                    labVOID_CODE.Text = "否";
                    labVOID_CODE.ForeColor = Color.Black;
                }
                else
                {
                    labVOID_CODE.Text = "是";
                    labVOID_CODE.ForeColor = Color.Red;
                }
            }
        }     

        #endregion
    }

    protected void ASPxGridView1_InitNewRow(object sender, DevExpress.Web.Data.ASPxDataInitNewRowEventArgs e)
    {
        ASPxGridView grid = sender as ASPxGridView;

        // Each new row gets a fresh GUID string as MsgId.
        e.NewValues["MsgId"] = System.Guid.NewGuid().ToString();

        GridViewDataColumn boundColumn3 = (GridViewDataColumn)grid.Columns["comcode"];
        // The first store option is preselected, and its value becomes the row's starting comcode.
        ASPxComboBox cb = grid.FindEditRowCellTemplateControl(boundColumn3, "cbNO_STORE") as ASPxComboBox;
        cb.SelectedIndex = 0;
        e.NewValues["comcode"] = cb.SelectedItem.Value.ToString();

        e.NewValues["USER_ID"] = "";
        e.NewValues["SALE_PID"] = "";
        e.NewValues["SALE_NAME"] = "";

        GridViewDataColumn boundColumn = (GridViewDataColumn)grid.Columns["VOID_CODE"];
        ASPxComboBox cb1 = grid.FindEditRowCellTemplateControl(boundColumn, "cbVOID_CODE") as ASPxComboBox;
        // The first void option is preselected in the same way.
        cb1.SelectedIndex = 0;
        e.NewValues["VOID_CODE"] = cb1.SelectedItem.Value.ToString();

        // The creator name comes from the session and the time from the server clock.
        e.NewValues["CREATE_ID"] = Session["LoginUserName"].ToString();
        e.NewValues["CREATE_DT"] = DateTime.Now;      
    }

    protected void ASPxGridView1_RowInserting(object sender, DevExpress.Web.Data.ASPxDataInsertingEventArgs e)
    {
        ASPxGridView grid = sender as ASPxGridView;

        if (grid != null)
        {
            GridViewDataColumn boundColumn3 = (GridViewDataColumn)grid.Columns["comcode"];
            // The store editor is a template combo box, so its selected value is copied into
            // NewValues by hand before the insert.
            ASPxComboBox cb = grid.FindEditRowCellTemplateControl(boundColumn3, "cbNO_STORE") as ASPxComboBox;      
            e.NewValues["comcode"] = cb.SelectedItem.Value.ToString();
        }

        // MsgId is set to a new GUID again here, so the inserted key is the one made now, not the
        // one from InitNewRow.
        e.NewValues["MsgId"] = System.Guid.NewGuid().ToString();
        e.NewValues["CREATE_ID"] = Session["LoginUserName"].ToString();
        e.NewValues["CREATE_DT"] = DateTime.Now;      
    }
    protected void ASPxGridView1_RowValidating(object sender, DevExpress.Web.Data.ASPxDataValidationEventArgs e)
    {
        #region-- 驗證 --

        mainlib.mainfunc mainObj = new mainlib.mainfunc();
        // Each failed check adds an error to its column and appends the field name to errorStr.
        // For example, if USER_ID and SALE_NAME are empty, errorStr is " 帳號 名稱" and the row error
        // reads "新增錯誤(請輸入 帳號 名稱 )".
        bool RowError = false;  //false =無錯誤
        string errorStr = string.Empty;

        ASPxGridView grid = (ASPxGridView)sender;
        if (mainObj.ISDBNULLT(e.NewValues["USER_ID"]).Length == 0)
        {
            this.AddError(e.Errors, grid.Columns["USER_ID"], "請輸入 帳號");
            RowError = true;
            errorStr = errorStr + " 帳號";
        }  

        if (mainObj.ISDBNULLT(e.NewValues["SALE_PID"]).Length == 0)
        {
            this.AddError(e.Errors, grid.Columns["SALE_PID"], "請輸入 密碼");
            RowError = true;
            errorStr = errorStr + " 密碼";
        }  
        else if (grid.IsNewRowEditing)
        {
            GridViewDataColumn boundColumn3 = (GridViewDataColumn)grid.Columns["comcode"];
            ASPxComboBox cb = grid.FindEditRowCellTemplateControl(boundColumn3, "cbNO_STORE") as ASPxComboBox;           
            e.NewValues["comcode"] = cb.SelectedItem.Value.ToString();
            // The lookup is by user ID within the chosen store, so the same ID may exist under a
            // different store.
            dblib.cPOS_passwd cPOS_passwd_ = mainObj.GetPOS_PASSWD(mainObj.ISDBNULLT(e.NewValues["USER_ID"]), mainObj.ISDBNULLT(e.NewValues["comcode"]));

            // A record whose comcode is not empty means the lookup found a match, so the account
            // already exists.
            if (cPOS_passwd_.comcode.Length > 0)
            {
                // If USER_ID was already empty, AddError keeps that first message, but the
                // duplicate text is still added to errorStr.
                this.AddError(e.Errors, grid.Columns["USER_ID"], string.Format("帳號 {0} 已經存在", e.NewValues["USER_ID"].ToString()));
                RowError = true;
                errorStr = errorStr + string.Format(" 帳號 {0} 已經存在", e.NewValues["USER_ID"].ToString());
            }
        }     
        if (mainObj.ISDBNULLT(e.NewValues["SALE_NAME"]).Length == 0)
        {
            this.AddError(e.Errors, grid.Columns["SALE_NAME"], "請輸入 名稱");
            RowError = true;
            errorStr = errorStr + " 名稱";
        }    
        if (mainObj.ISDBNULLT(e.NewValues["VOID_CODE"]).Length == 0)
        {
            this.AddError(e.Errors, grid.Columns["VOID_CODE"], "請輸入 作廢別");
            RowError = true;
            errorStr = errorStr + " 作廢別";
        }

        if (RowError)
        {
           
            if (errorStr.Length > 0)
            {
                errorStr = string.Format("(請輸入{0} )", errorStr);
            }
            // The prefix shows whether the failed row was being added (新增) or changed (修改).
            if (grid.IsNewRowEditing)
            {
                e.RowError = string.Format("新增錯誤{0}", errorStr);
            }

            else
            {
                e.RowError = string.Format("修改錯誤{0}", errorStr);
            }
        }
        #endregion      
    }

    /// <summary>
    /// Keeps only the first message per column, so a later check cannot overwrite an earlier error.
    /// </summary>
    private void AddError(Dictionary<GridViewColumn, string> errors, GridViewColumn column, string errorText)
    {
        if (errors.ContainsKey(column)) return;
        errors[column] = errorText;
    }
    protected void ASPxGridView1_RowUpdating(object sender, DevExpress.Web.Data.ASPxDataUpdatingEventArgs e)
    {
        ASPxGridView grid = sender as ASPxGridView;
        if (grid != null)
        {
            GridViewDataColumn boundColumn3 = (GridViewDataColumn)grid.Columns["comcode"];
            ASPxComboBox cb = grid.FindEditRowCellTemplateControl(boundColumn3, "cbNO_STORE") as ASPxComboBox;           
            // The store is again read from the template combo box rather than from the bound
            // value.
            e.NewValues["comcode"] = cb.SelectedItem.Value.ToString();
        }
        // CREATE_ID and CREATE_DT are overwritten on every update, so they end up holding the last
        // editor and edit time.
        e.NewValues["CREATE_ID"] = Session["LoginUserName"].ToString();
        e.NewValues["CREATE_DT"] = DateTime.Now;       
    }

    protected void ASPxGridView1_HtmlRowCreated(object sender, ASPxGridViewTableRowEventArgs e)
    {
        #region --顏色--
        // Only data rows get the hover effect; header, group and other rows are left alone.
        if (e.RowType != GridViewRowType.Data) return;
        // The row's colour is saved in a page-wide script variable defcolor on mouseover and put
        // back on mouseout.
        e.Row.Attributes.Add("onmouseover", "defcolor=this.style.backgroundColor;this.style.backgroundColor='#FFBB33';");
        e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=defcolor;");
        #endregion
    }

    /// <summary>
    /// Any open detail rows are collapsed before a row goes into edit mode.
    /// </summary>
    protected void ASPxGridView1_StartRowEditing(object sender, DevExpress.Web.Data.ASPxStartRowEditingEventArgs e)
    {
        ((ASPxGridView)sender).DetailRows.CollapseAllRows(); 
    }

    protected void ASPxGridView1_HeaderFilterFillItems(object sender, ASPxGridViewHeaderFilterEventArgs e)
    {
        #region--  鍵值有變動地方==》

        // The comcode header filter is replaced with one entry per store from POS_storedat. The
        // query has no where clause, so it lists every store, including for users restricted to
        // one store.
        if (e.Column.FieldName == "comcode")
        {
            e.Values.Clear();
            e.AddShowAll();
            // This overwrites the select command on the shared SqlDataSource1 for the rest of the
            // request.
            SqlDataSource1.SelectCommand = "select NO_STORE,NM_STORE from dbo.POS_storedat order by NO_STORE";
            SqlDataSource1.SelectParameters.Clear();
            DataView dvSource = (DataView)SqlDataSource1.Select(DataSourceSelectArguments.Empty);

            if (dvSource.Count > 0)
            {
                DataTable dt = dvSource.ToTable();
                string strNO_STORE = string.Empty;               
                string strNM_STORE = string.Empty;
                foreach (DataRow row in dt.Rows)
                {
                    foreach (DataColumn column in dt.Columns)
                    {
                        if (column.ColumnName == "NO_STORE")
                        {
                            strNO_STORE = (row[column]).ToString();
                        }                      
                        else if (column.ColumnName == "NM_STORE")
                        {
                            strNM_STORE = (row[column]).ToString();
                        }                      
                    }

                    // For example, store A01 named Main shows as "A01-Main" and filters with
                    // [comcode] = 'A01'.
                    e.AddValue(string.Format("{0}-{1}", strNO_STORE, strNM_STORE), "", string.Format("[comcode] = '{0}'", strNO_STORE)); 
                }
            }
        }

        #endregion
    }   
}
