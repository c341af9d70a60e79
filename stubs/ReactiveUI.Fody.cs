// Stand-in for the ReactiveUI.Fody package, which this machine's NuGet does not serve. Without the
// Fody weaver the attributes only mark the properties; ToPropertyEx writes each value into the
// marked property itself. Windows builds reference the real package.
using System.Linq.Expressions;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reflection;

namespace ReactiveUI.Fody.Helpers;

[AttributeUsage(AttributeTargets.Property)]
public sealed class ReactiveAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Property)]
public sealed class ObservableAsPropertyAttribute : Attribute
{
}

public static class ObservableAsPropertyExtensions
{
    public static ObservableAsPropertyHelper<TRet> ToPropertyEx<TObj, TRet>(
        this IObservable<TRet> item,
        TObj source,
        Expression<Func<TObj, TRet>> property,
        bool deferSubscription = false,
        IScheduler? scheduler = null)
        where TObj : ReactiveObject
    {
        var member = ((MemberExpression)property.Body).Member;
        var backingField = member.DeclaringType!.GetField($"<{member.Name}>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic);
        return item.Do(value => backingField?.SetValue(source, value))
                   .ToProperty(source, member.Name, deferSubscription: deferSubscription, scheduler: scheduler);
    }
}
