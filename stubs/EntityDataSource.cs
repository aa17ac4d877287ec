// Stand-in for System.Web.UI.WebControls.EntityDataSource (System.Web.Entity is neither in Mono nor served):
// a SqlDataSource that selects the entity set's table and filters its rows by the Entity SQL Where clause.
namespace System.Web.UI.WebControls
{
    public class EntityDataSource : SqlDataSource
    {
        private string entitySetName;

        public string EntitySetName
        {
            get { return entitySetName; }
            set { entitySetName = value; SelectCommand = "select * from dbo." + value; }
        }

        public string Where
        {
            get { return FilterExpression; }
            set { FilterExpression = value.Replace("it.", ""); }
        }
    }
}
