// Stand-ins for DevExpress's ASP.NET controls (no registry serves them): plain ASP.NET controls under their names.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxGridView;

namespace DevExpress.Web.ASPxDataView { }
namespace DevExpress.Web.ASPxCallbackPanel { }

namespace DevExpress.Web.ASPxEditors
{
    public class ASPxHyperLink : HyperLink { }

    public class ASPxLabel : Label { }

    public class ASPxComboBox : DropDownList
    {
        // Bind's value; null or DBNull leaves the selection alone.
        public object Value
        {
            // Always a string here, while DevExpress's combo box gives the value typed by its
            // ValueType.
            get => SelectedValue;
            set { if (value != null && value != DBNull.Value) SelectedValue = value.ToString(); }
        }

        // Mono leaves out the disabled attribute: a browser would post the list.
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            if (!IsEnabled) writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
        }
    }
}

namespace DevExpress.Web.Data
{
    public class ASPxDataBaseEventArgs : EventArgs { public OrderedDictionary NewValues; }

    public class ASPxDataInitNewRowEventArgs : ASPxDataBaseEventArgs { }

    public class ASPxDataInsertingEventArgs : ASPxDataBaseEventArgs { }

    public class ASPxDataUpdatingEventArgs : ASPxDataBaseEventArgs { }

    public class ASPxDataValidationEventArgs : ASPxDataBaseEventArgs
    {
        public Dictionary<GridViewColumn, string> Errors = new Dictionary<GridViewColumn, string>();
        public string RowError;
    }

    public class ASPxStartRowEditingEventArgs : EventArgs { }
}

namespace DevExpress.Web.ASPxPanel { public class ASPxPanel : Panel { } }

namespace DevExpress.Web.ASPxTabControl
{
    // Its tab pages are a MultiView's views.
    public class ASPxPageControl : MultiView
    {
        public int ActiveTabIndex
        {
            get => ActiveViewIndex;
            set => ActiveViewIndex = value;
        }
    }
}
