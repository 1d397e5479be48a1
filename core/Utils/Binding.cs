using System.ComponentModel;
using System.Linq.Expressions;

namespace ElviLor.Utils;

/// <summary>
/// Two-way bindings between properties of objects that report their changes: for
/// <c>() =&gt; a.X == b.Y</c>, a change of X is copied to Y and a change of Y to X.
/// </summary>
public static class Binding
{
    public static void Create(Expression<Func<bool>> binding) => Bind(binding.Body);

    public static void Create<T>(Expression<Func<T>> binding) => Bind(binding.Body);

    private static void Bind(Expression body)
    {
        if (body is not BinaryExpression { NodeType: ExpressionType.Equal } equal)
            throw new ArgumentException("A binding is written as () => a.X == b.Y.", nameof(body));
        var left = Side.Of(equal.Left);
        var right = Side.Of(equal.Right);
        left.Follow(right);
        right.Follow(left);
    }

    private sealed class Side
    {
        private object _owner;
        private System.Reflection.PropertyInfo _property;

        public static Side Of(Expression expression)
        {
            while (expression is UnaryExpression { NodeType: ExpressionType.Convert } unary)
                expression = unary.Operand;
            if (expression is not MemberExpression { Member: System.Reflection.PropertyInfo property } member)
                throw new ArgumentException("Each side of a binding is a property.");
            var owner = Expression.Lambda(member.Expression).Compile().DynamicInvoke();
            return new Side { _owner = owner, _property = property };
        }

        /// <summary>Copies the other side's value here whenever the other side changes.</summary>
        public void Follow(Side other)
        {
            if (other._owner is not INotifyPropertyChanged source)
                return;
            source.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName != other._property.Name)
                    return;
                var value = Convert(other._property.GetValue(other._owner), _property.PropertyType);
                var current = _property.GetValue(_owner);
                // A null comes over as the type's default (an empty key); sides that already agree, such as
                // that default against the null it came from, are left as they are.
                if (!Equals(value, current) && !Equals(Convert(current, other._property.PropertyType), other._property.GetValue(other._owner)))
                    _property.SetValue(_owner, value);
            };
        }

        private static object Convert(object value, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (target.IsInstanceOfType(value))
                return value;
            return target.IsEnum ? Enum.ToObject(target, value) : System.Convert.ChangeType(value, target);
        }
    }
}
