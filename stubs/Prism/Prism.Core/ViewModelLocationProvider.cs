// Stand-in for Prism.Core (not served here): Prism.Mvvm.ViewModelLocationProvider, the view -> view model map, the naming
// convention (Views -> ViewModels, XPage -> XPageViewModel) and the factory (set to the container by PrismApplicationBase).
using System;
using System.Collections.Generic;

namespace Prism.Mvvm
{
    public static class ViewModelLocationProvider
    {
        private static readonly Dictionary<string, Type> _typeMap = new Dictionary<string, Type>();
        private static Func<object, Type, object> _factory = (view, type) => Activator.CreateInstance(type);

        public static void SetDefaultViewModelFactory(Func<object, Type, object> factory) => _factory = factory;
        public static void Register<TView, TViewModel>() => _typeMap[typeof(TView).ToString()] = typeof(TViewModel);

        public static Type GetViewModelType(Type viewType) =>
            _typeMap.TryGetValue(viewType.ToString(), out var type) ? type : DefaultResolver(viewType);

        public static void AutoWireViewModelChanged(object view, Action<object, object> setDataContextCallback)
        {
            var viewModelType = GetViewModelType(view.GetType());
            if (viewModelType != null)
                setDataContextCallback(view, _factory(view, viewModelType));
        }

        private static Type DefaultResolver(Type viewType)
        {
            var viewName = viewType.FullName.Replace(".Views.", ".ViewModels.");
            var suffix = viewName.EndsWith("View") ? "Model" : "ViewModel";
            return Type.GetType($"{viewName}{suffix}, {viewType.Assembly.FullName}");
        }
    }
}
