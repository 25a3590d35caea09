// Stand-in for the SQLiteNetExtensions package (not served): the relationship attributes and the
// read, write and delete calls SqLiteService makes, done for real over sqlite-net-pcl. One-to-many
// children are found by their foreign key, text blobs are kept as JSON in their text column.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Attributes
{
    [Flags]
    public enum CascadeOperation
    {
        None = 0,
        CascadeRead = 1,
        CascadeInsert = 2,
        CascadeDelete = 4,
        All = CascadeRead | CascadeInsert | CascadeDelete
    }

    /// <summary>
    /// Only one-to-many, many-to-one and text-blob relationships exist here, and none can name its
    /// foreign key or inverse property; the package also has OneToOne and ManyToMany and lets a
    /// relationship name both.
    /// </summary>
    public abstract class RelationshipAttribute : IgnoreAttribute
    {
        public CascadeOperation CascadeOperations { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class OneToManyAttribute : RelationshipAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ManyToOneAttribute : RelationshipAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class TextBlobAttribute : RelationshipAttribute
    {
        public TextBlobAttribute(string textProperty)
        {
            TextProperty = textProperty;
        }

        public string TextProperty { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : Attribute
    {
        public ForeignKeyAttribute(Type foreignType)
        {
            ForeignType = foreignType;
        }

        public Type ForeignType { get; }
    }
}

namespace SQLiteNetExtensions.Extensions
{
    public static class ReadOperations
    {
        public static List<T> GetAllWithChildren<T>(this SQLiteConnection connection, Expression<Func<T, bool>> filter = null, bool recursive = false) where T : new()
        {
            var query = connection.Table<T>();
            var elements = (filter == null ? query : query.Where(filter)).ToList();
            elements.ForEach(element => connection.GetChildren(element, recursive));
            return elements;
        }

        public static T FindWithChildren<T>(this SQLiteConnection connection, object primaryKey, bool recursive = false) where T : new()
        {
            var element = connection.Find<T>(primaryKey);
            if (element != null)
            {
                connection.GetChildren(element, recursive);
            }
            return element;
        }

        public static void GetChildren(this SQLiteConnection connection, object element, bool recursive = false)
        {
            var type = element.GetType();
            foreach (var property in type.GetProperties())
            {
                var blob = property.GetCustomAttribute<TextBlobAttribute>();
                if (blob != null)
                {
                    var text = (string)type.GetProperty(blob.TextProperty).GetValue(element);
                    property.SetValue(element, text == null ? null : JsonConvert.DeserializeObject(text, property.PropertyType));
                }
                else if (property.GetCustomAttribute<OneToManyAttribute>() != null)
                {
                    var childType = property.PropertyType.GetGenericArguments()[0];
                    var childMap = connection.GetMapping(childType);
                    var foreignKey = Relations.ForeignKeyColumn(childMap, childType, type);
                    var children = (IList)Activator.CreateInstance(property.PropertyType);
                    var primaryKey = connection.GetMapping(type).PK.GetValue(element);
                    foreach (var child in connection.Query(childMap, $"select * from \"{childMap.TableName}\" where \"{foreignKey}\" = ?", primaryKey))
                    {
                        Relations.SetInverse(child, element);
                        // With recursive set, every child is loaded further whatever its
                        // CascadeOperations; the package follows a relationship recursively only
                        // when it carries CascadeRead.
                        if (recursive)
                        {
                            connection.GetChildren(child, true);
                        }
                        children.Add(child);
                    }
                    property.SetValue(element, children);
                }
                else if (property.GetCustomAttribute<ManyToOneAttribute>() != null && property.GetValue(element) == null)
                {
                    var key = Relations.ForeignKey(type, property.PropertyType).GetValue(element);
                    if (key != null)
                    {
                        property.SetValue(element, connection.Find(key, connection.GetMapping(property.PropertyType)));
                    }
                }
            }
        }
    }

    public static class WriteOperations
    {
        public static void InsertOrReplaceWithChildren(this SQLiteConnection connection, object element, bool recursive = false)
        {
            var type = element.GetType();
            foreach (var property in type.GetProperties())
            {
                var blob = property.GetCustomAttribute<TextBlobAttribute>();
                var related = property.GetValue(element);
                if (blob != null)
                {
                    type.GetProperty(blob.TextProperty).SetValue(element, related == null ? null : JsonConvert.SerializeObject(related));
                }
                else if (property.GetCustomAttribute<ManyToOneAttribute>() != null && related != null)
                {
                    Relations.ForeignKey(type, property.PropertyType).SetValue(element, connection.GetMapping(property.PropertyType).PK.GetValue(related));
                }
            }

            var map = connection.GetMapping(type);
            // A new row of an auto-increment key is inserted, so that it gets its own key.
            if (map.PK.IsAutoInc && Convert.ToInt64(map.PK.GetValue(element)) == 0)
            {
                connection.Insert(element);
            }
            else
            {
                connection.InsertOrReplace(element);
            }

            var primaryKey = map.PK.GetValue(element);
            foreach (var property in type.GetProperties().Where(p => p.GetCustomAttribute<OneToManyAttribute>() != null))
            {
                var childType = property.PropertyType.GetGenericArguments()[0];
                var childMap = connection.GetMapping(childType);
                var foreignKey = Relations.ForeignKey(childType, type);
                var kept = new List<object> { primaryKey };
                foreach (var child in (IEnumerable)property.GetValue(element) ?? new object[0])
                {
                    foreignKey.SetValue(child, primaryKey);
                    Relations.SetInverse(child, element);
                    // With recursive set, every child is written further whatever its
                    // CascadeOperations; the package does so only for relationships with
                    // CascadeInsert.
                    if (recursive)
                    {
                        connection.InsertOrReplaceWithChildren(child, true);
                    }
                    else
                    {
                        connection.InsertOrReplace(child);
                    }
                    kept.Add(childMap.PK.GetValue(child));
                }

                // Children that left the list no longer point at this element.
                var column = Relations.ForeignKeyColumn(childMap, childType, type);
                connection.Execute($"update \"{childMap.TableName}\" set \"{column}\" = null where \"{column}\" = ? and \"{childMap.PK.Name}\" not in ({string.Join(",", kept.Skip(1).Select(k => "?"))})", kept.ToArray());
            }
        }

        public static void Delete(this SQLiteConnection connection, object element, bool recursive)
        {
            var type = element.GetType();
            foreach (var property in type.GetProperties())
            {
                var attribute = property.GetCustomAttribute<OneToManyAttribute>();
                if (recursive && attribute != null && attribute.CascadeOperations.HasFlag(CascadeOperation.CascadeDelete))
                {
                    foreach (var child in (IEnumerable)property.GetValue(element) ?? new object[0])
                    {
                        connection.Delete(child, true);
                    }
                }
            }
            connection.Delete(element);
        }
    }

    internal static class Relations
    {
        /// <summary>
        /// The key is found only by the type it points at, so the first matching property wins and
        /// First throws when there is none; the package can also take the key's name from the
        /// relationship attribute.
        /// </summary>
        public static PropertyInfo ForeignKey(Type type, Type foreignType)
        {
            return type.GetProperties().First(p => p.GetCustomAttribute<ForeignKeyAttribute>()?.ForeignType == foreignType);
        }

        public static string ForeignKeyColumn(TableMapping map, Type type, Type foreignType)
        {
            return map.FindColumnWithPropertyName(ForeignKey(type, foreignType).Name).Name;
        }

        public static void SetInverse(object child, object parent)
        {
            child.GetType().GetProperties()
                .FirstOrDefault(p => p.PropertyType == parent.GetType() && p.GetCustomAttribute<ManyToOneAttribute>() != null)
                ?.SetValue(child, parent);
        }
    }
}
