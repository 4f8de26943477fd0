// Stand-in for MvvmCross's binding engine as the Droid code calls it (MvvmCross.Binding,
// .BindingContext, .Bindings.Target, .Combiners, .Attributes, .Extensions): declarations only, for
// the Droid code's compile; nothing here binds.
using System;
using System.Collections;
using System.Linq.Expressions;
using MvvmCross.Converters;

namespace MvvmCross.Binding
{
    public enum MvxBindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneTime,
        OneWayToSource,
    }

    public static class MvxBindingLog
    {
        public static void Warning(string message, params object[] args) { }
    }
}

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContext : IDisposable
    {
        object DataContext { get; set; }
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    public class MvxTaskBasedBindingContext : IMvxBindingContext
    {
        public object DataContext { get; set; }
        public void Dispose() { }
    }

    public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource> : IDisposable
        where TOwningTarget : class, IMvxBindingContextOwner
    {
        public MvxFluentBindingDescription<TOwningTarget, TSource> Bind() => new MvxFluentBindingDescription<TOwningTarget, TSource>();

        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget)
            where TChildTarget : class => new MvxFluentBindingDescription<TChildTarget, TSource>();

        /// <summary>
        /// Apply does nothing here; in MvvmCross it creates and applies the bindings that the set
        /// describes.
        /// </summary>
        public void Apply() { }
        public void Dispose() { }
    }

    public class MvxFluentBindingDescription<TTarget, TSource>
        where TTarget : class
    {
        public MvxFluentBindingDescription<TTarget, TSource> For(string targetPropertyName) => this;
        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetPropertyPath) => this;
        public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePropertyPath) => this;
        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty) => this;
        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(string converterName, object converterParameter = null) => this;
        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(IMvxValueConverter converter, object converterParameter = null) => this;
        public MvxFluentBindingDescription<TTarget, TSource> WithConversion<TValueConverter>(object converterParameter = null)
            where TValueConverter : IMvxValueConverter => this;
        public MvxFluentBindingDescription<TTarget, TSource> ByCombining(Combiners.IMvxValueCombiner combiner, params string[] properties) => this;
        public MvxFluentBindingDescription<TTarget, TSource> TwoWay() => this;
        public MvxFluentBindingDescription<TTarget, TSource> OneTime() => this;
        public MvxFluentBindingDescription<TTarget, TSource> CommandParameter(object parameter) => this;
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TTarget, TSource> CreateBindingSet<TTarget, TSource>(this TTarget target)
            where TTarget : class, IMvxBindingContextOwner => new MvxFluentBindingDescriptionSet<TTarget, TSource>();

        /// <summary>
        /// This stub never calls the action; MvvmCross runs it once bindings can be created for the
        /// owner's data context.
        /// </summary>
        public static void DelayBind(this IMvxBindingContextOwner owner, Action action) { }
    }
}

namespace MvvmCross.Binding.Bindings.Target
{
    public abstract class MvxTargetBinding<TTarget, TValue> : IDisposable
        where TTarget : class
    {
        protected MvxTargetBinding(TTarget target) { Target = target; }
        protected TTarget Target { get; }
        public virtual MvxBindingMode DefaultMode => MvxBindingMode.Default;
        public virtual void SubscribeToEvents() { }
        protected abstract void SetValue(TValue value);
        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool isDisposing) { }
    }
}

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public interface IMvxTargetBindingFactoryRegistry
    {
    }

    public static class MvxTargetBindingFactoryRegistryExtensions
    {
        /// <summary>
        /// Nothing is registered here, so the creator is never called; MvvmCross stores it and uses
        /// it for bindings to the custom name.
        /// </summary>
        public static void RegisterCustomBindingFactory<TView>(this IMvxTargetBindingFactoryRegistry registry, string customName, Func<TView, IDisposable> creator)
            where TView : class { }
    }
}

namespace MvvmCross.Binding.Combiners
{
    public interface IMvxValueCombiner
    {
    }

    public class MvxNotValueCombiner : IMvxValueCombiner
    {
    }
}

namespace MvvmCross.Binding.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class MvxSetToNullAfterBindingAttribute : Attribute
    {
    }
}

namespace MvvmCross.Binding.Extensions
{
    public static class MvxEnumerableAndroidExtensions
    {
        /// <summary>
        /// ElementAt always gives null and GetPosition always gives -1 here; MvvmCross walks the
        /// sequence to find the element or its index.
        /// </summary>
        public static object ElementAt(this IEnumerable items, int position) => null;
        public static int GetPosition(this IEnumerable items, object item) => -1;
    }
}

namespace MvvmCross.Plugin.Color
{
    public abstract class MvxColorValueConverter<T> : MvxValueConverter<T, System.Drawing.Color>
    {
        protected abstract System.Drawing.Color Convert(T value, object parameter, System.Globalization.CultureInfo culture);
    }
}

namespace MvvmCross.Exceptions
{
    public class MvxException : Exception
    {
        /// <summary>
        /// The arguments are ignored here; MvvmCross formats messageFormat with them to build the
        /// message.
        /// </summary>
        public MvxException(string messageFormat, params object[] messageFormatArguments) : base(messageFormat) { }
    }

    public static class MvxExceptionExtensions
    {
        public static string ToLongString(this Exception exception) => exception?.ToString();
    }
}

namespace MvvmCross.WeakSubscription
{
    public static class MvxWeakSubscriptionExtensions
    {
        /// <summary>
        /// This stub subscribes nothing and returns null; MvvmCross returns a disposable token for
        /// the weak subscription.
        /// </summary>
        public static IDisposable WeakSubscribe(this System.Collections.Specialized.INotifyCollectionChanged source,
            EventHandler<System.Collections.Specialized.NotifyCollectionChangedEventArgs> eventHandler) => null;
    }
}

namespace MvvmCross.IoC
{
    public class MvxPropertyInjector
    {
    }
}
