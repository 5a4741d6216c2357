// Stands in for Lex.Db's TypeMap<T>: which members of a type are stored, which one is the key and
// which indexes the table keeps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Lex.Db
{
    /// <summary>
    /// One stored member of a row.
    /// </summary>
    internal sealed class Member
    {
        public string Name;
        public Type Type;
        public Func<object, object> Get;
        public Action<object, object> Set;
    }

    /// <summary>
    /// A named index over one or two members; each part compares with its own comparer.
    /// </summary>
    internal sealed class Index
    {
        public Member[] Parts;
        public IComparer[] Comparers;
    }

    public abstract class TypeMap
    {
        internal readonly Type Type;
        internal readonly List<Member> Members;
        internal readonly Dictionary<string, Index> Indexes = new Dictionary<string, Index>(StringComparer.OrdinalIgnoreCase);
        internal Member KeyMember;
        internal bool AutoGen;

        internal TypeMap(Type type)
        {
            Type = type;
            Members = StoredMembers(type).ToList();
        }

        /// <summary>
        /// Public properties with a public getter and setter, and public writable fields, unless
        /// marked [XmlIgnore] or [IgnoreDataMember].
        /// </summary>
        private static IEnumerable<Member> StoredMembers(Type type)
        {
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetGetMethod() != null && property.GetSetMethod() != null && property.GetIndexParameters().Length == 0 && !Ignored(property))
                {
                    yield return new Member { Name = property.Name, Type = property.PropertyType, Get = property.GetValue, Set = property.SetValue };
                }
            }

            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!field.IsInitOnly && !Ignored(field))
                {
                    yield return new Member { Name = field.Name, Type = field.FieldType, Get = field.GetValue, Set = field.SetValue };
                }
            }
        }

        private static bool Ignored(MemberInfo member)
        {
            return member.IsDefined(typeof(XmlIgnoreAttribute), true) || member.IsDefined(typeof(IgnoreDataMemberAttribute), true);
        }

        internal Member MemberOf(LambdaExpression expression)
        {
            var body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
            var name = (body as MemberExpression)?.Member.Name;
            return Members.FirstOrDefault(m => m.Name == name)
                ?? throw new ArgumentException($"{expression} is not a stored member of {Type.Name}.");
        }

        internal static IComparer ComparerOf<I>(IComparer<I> comparer)
        {
            comparer = comparer ?? Comparer<I>.Default;
            return Comparer<object>.Create((a, b) => comparer.Compare((I)a, (I)b));
        }
    }

    public sealed class TypeMap<T> : TypeMap where T : class
    {
        internal TypeMap() : base(typeof(T))
        {
        }

        /// <summary>
        /// Stores every public read/write member and makes the given one the key. With autoGen, a
        /// row saved with the default key (0) gets the highest key plus one.
        /// </summary>
        public TypeMap<T> Automap<K>(Expression<Func<T, K>> key, bool autoGen = false)
        {
            KeyMember = MemberOf(key);
            AutoGen = autoGen;
            return this;
        }

        public TypeMap<T> WithIndex<I1>(string name, Expression<Func<T, I1>> member)
        {
            return WithIndex(name, member, null);
        }

        public TypeMap<T> WithIndex<I1>(string name, Expression<Func<T, I1>> member, IComparer<I1> comparer)
        {
            Indexes[name] = new Index { Parts = new[] { MemberOf(member) }, Comparers = new[] { ComparerOf(comparer) } };
            return this;
        }

        /// <summary>
        /// A two-part index: rows match a key pair when both parts are equal.
        /// </summary>
        public TypeMap<T> WithIndex<I1, I2>(string name, Expression<Func<T, I1>> member1, Expression<Func<T, I2>> member2)
        {
            Indexes[name] = new Index
            {
                Parts = new[] { MemberOf(member1), MemberOf(member2) },
                Comparers = new[] { ComparerOf<I1>(null), ComparerOf<I2>(null) }
            };
            return this;
        }
    }
}
