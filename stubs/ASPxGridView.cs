// Stand-in for DevExpress's ASPxGridView (no registry serves it): a plain HTML table over its DataSourceID view,
// with the commands, edit row, header filter and events that the page uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.Data;

namespace DevExpress.Web.ASPxGridView;

public enum GridViewRowType { Header, Data, InlineEdit }

public class GridViewColumn { }

public class GridViewDataColumn : GridViewColumn
{
    public string FieldName { get; set; }
    public string Caption { get; set; }

    [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridViewTemplateCell))]
    public ITemplate DataItemTemplate { get; set; }

    [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridViewTemplateCell), BindingDirection.TwoWay)]
    public ITemplate EditItemTemplate { get; set; }
}

public class GridViewColumnCollection : List<GridViewDataColumn>
{
    public GridViewDataColumn this[string fieldName] => Find(column => column.FieldName == fieldName);
}

// A record's cell: its template's naming container, the record its DataItem for Eval and Bind.
public class GridViewTemplateCell : TableCell, INamingContainer { public object DataItem { get; set; } }

// The grid shows no detail rows: nothing to collapse.
public class GridViewDetailRows { public void CollapseAllRows() { } }

/// <summary>
/// Editor is a plain TextBox here, where DevExpress passes its own editor control.
/// </summary>
public class ASPxGridViewEditorEventArgs : EventArgs { public GridViewDataColumn Column; public TextBox Editor; }

public class ASPxGridViewTableRowEventArgs : EventArgs { public GridViewRowType RowType; public TableRow Row; }

public class ASPxGridViewTableDataCellEventArgs : EventArgs { public int VisibleIndex; public GridViewDataColumn DataColumn; public object CellValue; }

public class ASPxGridViewHeaderFilterEventArgs : EventArgs
{
    public GridViewDataColumn Column;
    public List<string[]> Values = new List<string[]>();  // display text and query

    public void AddShowAll() => AddValue("(全部)", "", "");

    /// <summary>
    /// The value argument is dropped and only the display text and query are kept; DevExpress keeps
    /// all three.
    /// </summary>
    public void AddValue(string displayText, string value, string query) => Values.Add(new[] { displayText, query });
}

// What is edited ("new", a key or nothing) and the filter are in ViewState; the table, laid out in OnLoad and
// after commands, keeps none.
[ParseChildren(true)]
public class ASPxGridView : Table, INamingContainer
{
    List<string> filterQueries = new List<string>();
    List<Action> preRenderEvents = new List<Action>();
    TableRow editRow;

    public event EventHandler<ASPxGridViewEditorEventArgs> CellEditorInitialize;
    public event EventHandler<ASPxGridViewTableDataCellEventArgs> HtmlDataCellPrepared;
    public event EventHandler<ASPxGridViewTableRowEventArgs> HtmlRowCreated;
    public event EventHandler<ASPxGridViewHeaderFilterEventArgs> HeaderFilterFillItems;
    public event EventHandler<ASPxDataInitNewRowEventArgs> InitNewRow;
    public event EventHandler<ASPxStartRowEditingEventArgs> StartRowEditing;
    public event EventHandler<ASPxDataValidationEventArgs> RowValidating;
    public event EventHandler<ASPxDataInsertingEventArgs> RowInserting;
    public event EventHandler<ASPxDataUpdatingEventArgs> RowUpdating;

    public string DataSourceID { get; set; }
    public string KeyFieldName { get; set; }

    [PersistenceMode(PersistenceMode.InnerProperty)]
    public GridViewColumnCollection Columns { get; } = new GridViewColumnCollection();

    public GridViewDetailRows DetailRows { get; } = new GridViewDetailRows();

    public bool IsNewRowEditing => EditingKey == "new";

    string EditingKey
    {
        get => (string)ViewState["EditingKey"];
        set => ViewState["EditingKey"] = value;
    }

    DataSourceView View => ((IDataSource)NamingContainer.FindControl(DataSourceID)).GetView("");

    public Control FindRowCellTemplateControl(int visibleIndex, GridViewDataColumn column, string id) => FindControl("r" + visibleIndex + "c" + Columns.IndexOf(column)).FindControl(id);

    public Control FindEditRowCellTemplateControl(GridViewDataColumn column, string id) => EditCell(column).FindControl(id);

    Control EditCell(GridViewColumn column) => FindControl("e" + Columns.IndexOf((GridViewDataColumn)column));

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        Layout();
    }

    // HtmlRowCreated and HtmlDataCellPrepared, once the table is final, as DevExpress raises them.
    protected override void OnPreRender(EventArgs e)
    {
        base.OnPreRender(e);
        preRenderEvents.ForEach(raise => raise());
    }

    protected override void RaisePostBackEvent(string eventArgument)
    {
        if (eventArgument == "update")
        {
            Update();
            return;
        }
        if (eventArgument.StartsWith("edit:"))
        {
            // The arguments are empty: DevExpress passes the row's key and lets a handler cancel,
            // but here editing always starts.
            StartRowEditing?.Invoke(this, new ASPxStartRowEditingEventArgs());
            EditingKey = eventArgument.Substring(5);
        }
        else if (eventArgument.StartsWith("filter:"))
        {
            ViewState["Filter"] = filterQueries[int.Parse(eventArgument.Substring(7))];
        }
        else
        {
            EditingKey = eventArgument == "new" ? eventArgument : null;
        }
        Layout();
        if (eventArgument == "new")
        {
            var args = new ASPxDataInitNewRowEventArgs { NewValues = new OrderedDictionary() };
            InitNewRow?.Invoke(this, args);
            foreach (GridViewDataColumn column in Columns)
            {
                if (FindEditRowCellTemplateControl(column, "editor") is TextBox editor) editor.Text = Convert.ToString(args.NewValues[column.FieldName]);
            }
        }
    }

    void Update()
    {
        var values = new OrderedDictionary();
        foreach (GridViewDataColumn column in Columns)
        {
            IBindableTemplate template = column.EditItemTemplate as IBindableTemplate;
            if (template == null) values[column.FieldName] = ((TextBox)FindEditRowCellTemplateControl(column, "editor")).Text;
            else foreach (DictionaryEntry entry in template.ExtractValues(EditCell(column))) values[entry.Key] = entry.Value;
        }
        var validation = new ASPxDataValidationEventArgs { NewValues = values };
        RowValidating?.Invoke(this, validation);
        if (validation.Errors.Count > 0 || !string.IsNullOrEmpty(validation.RowError))
        {
            foreach (var error in validation.Errors) AddError(EditCell(error.Key), error.Value);
            AddError(editRow.Cells[0], validation.RowError);
            return;
        }
        if (IsNewRowEditing)
        {
            // Unlike DevExpress, whose inserting and updating arguments let a handler cancel, the
            // data source is always written after these events.
            RowInserting?.Invoke(this, new ASPxDataInsertingEventArgs { NewValues = values });
            View.Insert(values, (affected, exception) => false);
        }
        else
        {
            RowUpdating?.Invoke(this, new ASPxDataUpdatingEventArgs { NewValues = values });
            View.Update(new OrderedDictionary { { KeyFieldName, EditingKey } }, values, null, (affected, exception) => false);
        }
        EditingKey = null;
        Layout();
    }

    void Layout()
    {
        Rows.Clear();
        filterQueries.Clear();
        preRenderEvents.Clear();
        DataView data = null;
        View.Select(DataSourceSelectArguments.Empty, selected => data = (DataView)selected);
        data.RowFilter = (string)ViewState["Filter"];

        TableRow row = AddRow(GridViewRowType.Header, "New", "new");
        foreach (GridViewDataColumn column in Columns)
        {
            var cell = new TableHeaderCell();
            row.Cells.Add(cell);
            cell.Controls.Add(new LiteralControl(column.Caption));
            var args = new ASPxGridViewHeaderFilterEventArgs { Column = column };
            HeaderFilterFillItems?.Invoke(this, args);
            foreach (string[] value in args.Values)
            {
                cell.Controls.Add(new LiteralControl("<br />"));
                cell.Controls.Add(Command(HttpUtility.HtmlEncode(value[0]), "filter:" + filterQueries.Count));
                filterQueries.Add(value[1]);
            }
        }

        int count = data.Count;
        if (IsNewRowEditing) AddRecordRow(data.AddNew(), -1, true);
        // Every row of the view is laid out at once, where DevExpress's grid shows its rows in
        // pages by default.
        for (int i = 0; i < count; i++) AddRecordRow(data[i], i, data[i][KeyFieldName].ToString() == EditingKey);
    }

    // A record's row: its values, or, being edited, each column's EditItemTemplate bound to it or a TextBox.
    void AddRecordRow(DataRowView record, int visibleIndex, bool editing)
    {
        TableRow row = editing ? editRow = AddRow(GridViewRowType.InlineEdit, "Update", "update", "Cancel", "cancel")
            : AddRow(GridViewRowType.Data, "Edit", "edit:" + record[KeyFieldName]);
        for (int c = 0; c < Columns.Count; c++)
        {
            var column = Columns[c];
            object value = record[column.FieldName];
            ITemplate template = editing ? column.EditItemTemplate : column.DataItemTemplate;
            var cell = AddCell(row, (editing ? "e" : "r" + visibleIndex + "c") + c, record, template);
            if (template == null && editing)
            {
                var editor = new TextBox { ID = "editor", Text = value.ToString() };
                cell.Controls.Add(editor);
                CellEditorInitialize?.Invoke(this, new ASPxGridViewEditorEventArgs { Column = column, Editor = editor });
            }
            if (editing) continue;
            if (template == null) cell.Text = HttpUtility.HtmlEncode(value.ToString());
            var args = new ASPxGridViewTableDataCellEventArgs { VisibleIndex = visibleIndex, DataColumn = column, CellValue = value };
            preRenderEvents.Add(() => HtmlDataCellPrepared?.Invoke(this, args));
        }
    }

    // A row whose first cell holds commands: pairs of text and postback argument.
    TableRow AddRow(GridViewRowType rowType, params string[] commands)
    {
        var row = new TableRow { EnableViewState = false };
        Rows.Add(row);
        preRenderEvents.Add(() => HtmlRowCreated?.Invoke(this, new ASPxGridViewTableRowEventArgs { RowType = rowType, Row = row }));
        row.Cells.Add(new TableCell());
        for (int i = 0; i < commands.Length; i += 2)
        {
            row.Cells[0].Controls.Add(Command(commands[i], commands[i + 1]));
            row.Cells[0].Controls.Add(new LiteralControl(" "));
        }
        return row;
    }

    HyperLink Command(string text, string argument) => new HyperLink { Text = text, NavigateUrl = Page.ClientScript.GetPostBackClientHyperlink(this, argument) };

    void AddError(Control cell, string text) => cell.Controls.Add(new Label { Text = "<br />" + HttpUtility.HtmlEncode(text), ForeColor = Color.Red });

    GridViewTemplateCell AddCell(TableRow row, string id, object dataItem, ITemplate template)
    {
        var cell = new GridViewTemplateCell { ID = id, DataItem = dataItem };
        row.Cells.Add(cell);
        if (template != null)
        {
            template.InstantiateIn(cell);
            cell.DataBind();
        }
        return cell;
    }
}
