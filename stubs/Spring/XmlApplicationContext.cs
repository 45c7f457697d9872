// Stand-in for Spring.NET (Spring.Core is not served here): a small working replacement that
// reads the Spring.NET objects format and builds the objects it names by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace Spring.Objects.Factory
{
    /// <summary>Hands out the objects a configuration defines, by id.</summary>
    public interface IObjectFactory
    {
        object GetObject(string name);
    }
}

namespace Spring.Context
{
    public interface IApplicationContext : Spring.Objects.Factory.IObjectFactory
    {
    }
}

namespace Spring.Context.Support
{
    /// <summary>
    /// Reads &lt;objects&gt; of &lt;object id="…" type="Namespace.Type, Assembly"&gt; with
    /// &lt;property name="…" value="…"/&gt;, ref="…", &lt;ref object="…"/&gt;, &lt;list&gt;, &lt;value&gt; or an
    /// inline &lt;object&gt;. Each id is built once per context, when first asked for.
    /// </summary>
    public class XmlApplicationContext : Spring.Context.IApplicationContext
    {
        private readonly Dictionary<string, XmlElement> definitions = new Dictionary<string, XmlElement>();
        private readonly Dictionary<string, object> singletons = new Dictionary<string, object>();

        public XmlApplicationContext(string location)
        {
            if (location.StartsWith("file://"))
            {
                location = location.Substring("file://".Length);
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(location);
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                XmlElement e = node as XmlElement;
                if (e != null && e.LocalName == "object")
                {
                    definitions[e.GetAttribute("id")] = e;
                }
            }
        }

        public object GetObject(string name)
        {
            object obj;
            if (singletons.TryGetValue(name, out obj))
            {
                return obj;
            }
            XmlElement def;
            // An unknown name throws ArgumentException here, where Spring.NET throws
            // NoSuchObjectDefinitionException.
            if (!definitions.TryGetValue(name, out def))
            {
                throw new ArgumentException("No object named '" + name + "' is defined");
            }
            // Objects are built only when first asked for, whereas Spring.NET's context creates
            // its non-lazy singletons as soon as it starts.
            return Build(def, name);
        }

        /// <summary>An object with its properties set; one with an id is registered first, so two
        /// objects may refer to each other.</summary>
        private object Build(XmlElement def, string id)
        {
            object obj = Activator.CreateInstance(ResolveType(def.GetAttribute("type")));
            if (id != null)
            {
                singletons[id] = obj;
            }
            Populate(obj, def);
            return obj;
        }

        private static Type ResolveType(string name)
        {
            Type t = Type.GetType(name, false);
            if (t == null)
            {
                string typeName = name.Split(',')[0].Trim();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    t = a.GetType(typeName, false);
                    if (t != null)
                    {
                        break;
                    }
                }
            }
            if (t == null)
            {
                throw new TypeLoadException("Cannot resolve type '" + name + "'");
            }
            return t;
        }

        private void Populate(object obj, XmlElement def)
        {
            foreach (XmlNode node in def.ChildNodes)
            {
                XmlElement p = node as XmlElement;
                // Only property children are read; constructor-arg elements, which Spring.NET
                // passes to a constructor, are skipped, so every type is made through its public
                // parameterless constructor.
                if (p == null || p.LocalName != "property")
                {
                    continue;
                }
                string name = p.GetAttribute("name");
                PropertyInfo pi = obj.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                FieldInfo fi = pi == null ? obj.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance) : null;
                if (pi == null && fi == null)
                {
                    throw new MissingMemberException(obj.GetType().FullName, name);
                }
                Type type = pi != null ? pi.PropertyType : fi.FieldType;
                object value = Resolve(p, type);
                if (pi != null)
                {
                    pi.SetValue(obj, value, null);
                }
                else
                {
                    fi.SetValue(obj, value);
                }
            }
        }

        /// <summary>The value of a property or list entry, converted to the type it goes into.</summary>
        private object Resolve(XmlElement e, Type type)
        {
            if (e.HasAttribute("value"))
            {
                return Convert(e.GetAttribute("value"), type);
            }
            if (e.HasAttribute("ref"))
            {
                return GetObject(e.GetAttribute("ref"));
            }
            foreach (XmlNode node in e.ChildNodes)
            {
                XmlElement c = node as XmlElement;
                if (c != null)
                {
                    return ResolveElement(c, type);
                }
            }
            return Convert(e.InnerText, type);
        }

        private object ResolveElement(XmlElement c, Type type)
        {
            switch (c.LocalName)
            {
                case "ref":
                    return GetObject(c.GetAttribute("object"));
                case "object":
                    return Build(c, null);
                case "list":
                    return BuildList(c, type);
                default:
                    return Convert(c.InnerText, type);
            }
        }

        /// <summary>A list property is filled as List&lt;T&gt; of its element type.</summary>
        private IList BuildList(XmlElement list, Type type)
        {
            Type item = typeof(object);
            if (type.IsGenericType)
            {
                item = type.GetGenericArguments()[0];
            }
            IList result = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
            foreach (XmlNode node in list.ChildNodes)
            {
                XmlElement c = node as XmlElement;
                if (c != null)
                {
                    result.Add(ResolveElement(c, item));
                }
            }
            return result;
        }

        private static object Convert(string text, Type type)
        {
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            return TypeDescriptor.GetConverter(type).ConvertFromString(null, CultureInfo.InvariantCulture, text);
        }
    }
}
