/*
 * Uses reflection to fill every public property of a derived view model with placeholder values
 * chosen by type. The model is returned either as a one-item list or as a one-row DataTable.
 * GenericQueryDataTable calls GenericEmailTemplateQuery, so the instance itself is changed before
 * its values are copied into the row.
 */
using System.ComponentModel;
using System.Data;
using System.Reflection;

namespace Talrenia.EmailNote.Helpers
{
    public abstract class EmailTemplateViewModelBase
    {
        /// <summary>
        /// Each set holds both the plain and the nullable type, so int? properties also get 999.
        /// </summary>
        private static readonly HashSet<Type> IntTypes = [typeof(int), typeof(int?)];
        private static readonly HashSet<Type> DecimalTypes = [typeof(decimal), typeof(decimal?)];
        private static readonly HashSet<Type> DateTypes = [typeof(DateTime), typeof(DateTime?)];

        /// <summary>
        /// For internal testing and rendering only.
        /// </summary>
        public List<EmailTemplateViewModelBase> GenericEmailTemplateQuery()
        {
            var type = GetType();
            PropertyInfo[] properties = type.GetProperties();

            // Assign dummy values based on type
            foreach (var prop in properties)
            {
                if (IntTypes.Contains(prop.PropertyType))
                {
                    prop.SetValue(this, 999);
                }
                else if (DecimalTypes.Contains(prop.PropertyType))
                {
                    prop.SetValue(this, 9.99M);
                }
                else if (DateTypes.Contains(prop.PropertyType))
                {
                    prop.SetValue(this, DateTime.Now);
                }
                else if (prop.PropertyType == typeof(string))
                {
                    // A property called Name gets "xxxxNamexxxx", which makes each field easy to
                    // spot in rendered output.
                    prop.SetValue(this, $"xxxx{prop.Name}xxxx");
                }
                else
                {
                    // Any other type, such as bool or a nested object, throws, so derived models
                    // may only use int, decimal, DateTime and string properties.
                    throw new NotImplementedException();
                }
            }

            // The list holds this same changed instance, not a copy.
            var retList = new List<EmailTemplateViewModelBase>();
            retList.Add(this);
            return retList;
        }

        /// <summary>
        /// For internal testing and rendering only.
        /// </summary>
        public DataTable GenericQueryDataTable()
        {
            // Get properties of the class
            PropertyDescriptorCollection propertyDescriptor = TypeDescriptor.GetProperties(GetType());
            var data = GenericEmailTemplateQuery();
            // Columns take the underlying type because DataTable columns cannot be Nullable types;
            // null values are stored as DBNull instead.
            var dataTable = new DataTable();

            // Add columns to DataTable
            foreach (PropertyDescriptor pd in propertyDescriptor)
                dataTable.Columns.Add(pd.Name, Nullable.GetUnderlyingType(pd.PropertyType) ?? pd.PropertyType);

            // Add rows to DataTable
            foreach (var item in data)
            {
                // One row per item, which here is always exactly one.
                var row = dataTable.NewRow();
                foreach (PropertyDescriptor pd in propertyDescriptor)
                    row[pd.Name] = pd.GetValue(item) ?? DBNull.Value;

                dataTable.Rows.Add(row);
            }

            return dataTable;
        }
    }
}
