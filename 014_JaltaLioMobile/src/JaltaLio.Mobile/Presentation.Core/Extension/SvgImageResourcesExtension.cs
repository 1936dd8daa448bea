/*
 * XAML markup extension that fetches an SVG image through IResourcesProvider, resolved from the
 * container, using either a literal key or a binding's path; any other source gives null.
 */
using Prism.Ioc;
using JaltaLio.Mobile.Application.Contracts.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Presentation.Core.Extensions;

[ContentProperty(nameof(Source))]
public class SvgImageResourcesExtension : IMarkupExtension
{
    public object Source { get; set; }

	public object ProvideValue(IServiceProvider serviceProvider)
	{
		if (Source == null)
		{
			return null;
		}

		if (Source is string key)
		{
			return ContainerLocator.Current.Resolve<IResourcesProvider>().GetSvgImageFromResources(key);
		}

		// The binding is never evaluated: its Path string itself is used as the lookup key.
		if (Source is Binding binding)
		{
			return ContainerLocator.Current.Resolve<IResourcesProvider>().GetSvgImageFromResources(binding.Path);
		}

		return null;

	}
}
