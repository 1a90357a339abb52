// Stand-in for EntityDataSource (Mono lacks it, no registry serves it): a SqlDataSource over the EntitySetName table.
using System.Collections;
using System.Linq;

namespace System.Web.UI.WebControls;

public class EntityDataSource : SqlDataSource
{
    public string EntitySetName { get; set; }
    public string Where { get; set; }
    public ParameterCollection WhereParameters => SelectParameters;

    protected override SqlDataSourceView CreateDataSourceView(string viewName) => new EntityDataSourceView(this, viewName);
}

public class EntityDataSourceView : SqlDataSourceView
{
    EntityDataSource owner;

    public EntityDataSourceView(EntityDataSource owner, string name) : base(owner, name, HttpContext.Current)
    {
        this.owner = owner;
    }

    protected override IEnumerable ExecuteSelect(DataSourceSelectArguments arguments)
    {
        // EntityDataSource reads Where as Entity SQL with "it." naming the row; here each "it." is
        // removed and the rest runs as SQL on the EntitySetName table.
        SelectCommand = "select * from " + owner.EntitySetName + (string.IsNullOrEmpty(owner.Where) ? "" : " where " + owner.Where.Replace("it.", ""));
        return base.ExecuteSelect(arguments);
    }

    protected override int ExecuteInsert(IDictionary values)
    {
        string[] fields = values.Keys.Cast<string>().ToArray();
        InsertCommand = string.Format("insert into {0} ({1}) values (@{2})", owner.EntitySetName, string.Join(", ", fields), string.Join(", @", fields));
        return base.ExecuteInsert(values);
    }

    protected override int ExecuteUpdate(IDictionary keys, IDictionary values, IDictionary oldValues)
    {
        UpdateCommand = string.Format("update {0} set {1} where {2} = @{2}", owner.EntitySetName, string.Join(", ", values.Keys.Cast<string>().Select(field => field + " = @" + field)), keys.Keys.Cast<string>().Single());
        return base.ExecuteUpdate(keys, values, oldValues);
    }
}
