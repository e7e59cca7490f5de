/*
 * Rewrites a one-comparison lambda written against one type into the same comparison against
 * another type, and reads the left property name or right operand out of such a lambda.
 * PredicateConvert, used by the repository, keeps the operator and right operand and only rebinds
 * the left member access to a new parameter of the target type.
 */
using System;
using System.Linq.Expressions;

namespace NHibernateUsingApp.DataAccess.Repositories.Conerter
{
    public class ExpressionConverter
    {
        /// <summary>
        /// Example: m =&gt; m.Name == title over the model becomes param =&gt; param.Name == title
        /// over the entity; a body that is not a binary expression with a member access on its left
        /// fails the casts with InvalidCastException.
        /// </summary>
        public static Expression<Func<TOut, bool>> PredicateConvert<TIn, TOut>(Expression<Func<TIn, bool>> predicate)
        {
            BinaryExpression predicateBody = (BinaryExpression)predicate.Body;
            MemberExpression property = (MemberExpression)predicateBody.Left;

            ParameterExpression parameterExp = Expression.Parameter(typeof(TOut), "param");

            // Throws ArgumentException when the target type has no property of that name.
            var propertyExp = Expression.Property(parameterExp, property.Member.Name);

            var compareExpression = predicateBody.Update(propertyExp, predicateBody.Conversion, predicateBody.Right);

            return Expression.Lambda<Func<TOut, bool>>(compareExpression, parameterExp);
        }

        private static System.Reflection.PropertyInfo GetPropertyInfo(MemberExpression member)
        {
            return member.Member as System.Reflection.PropertyInfo;
        }
        public static string GetLeftProperty<TIn>(Expression<Func<TIn, bool>> predicate)
        {
            if (!(predicate.Body is BinaryExpression body) ||
                !(body.Left is MemberExpression member))
                throw new ArgumentException(
                    $"Expression {predicate} refers to a method, not a property.");

            return GetPropertyInfo(member)?.Name ?? string.Empty;
        }

        public static object GetRightProperty<TIn>(Expression<Func<TIn, bool>> predicate)
        {
            if (!(predicate.Body is BinaryExpression body) ||
                !(body.Right is MemberExpression member))
                throw new ArgumentException(
                    $"Expression {predicate} refers to a method, not a property.");

            return (member.Expression as ConstantExpression)?.Value ?? string.Empty;
        }
    }
}
