/*
 * XAML markup extension that looks up Text in a ResourceManager, optionally upper-cases it and
 * inserts it into StringFormat. The ResourceManager comes from IResourcesProvider on first use and
 * is shared by every instance.
 */
using System;
using System.Resources;
using Prism.Ioc;
using JaltaLio.Mobile.Application.Contracts.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Presentation.Core;

[ContentProperty(nameof(Text))]
public class TranslateExtension : IMarkupExtension
{
    // ReSharper disable once InconsistentNaming
    protected static readonly Lazy<ResourceManager> ResMgr =
        new(() => ContainerLocator.Current.Resolve<IResourcesProvider>().GetResourceManager());
    public string Text { get; set; }
    public bool IsUpperText { get; set; }
    public string StringFormat { get; set; }

    protected string GetText()
    {
        try
        {
            if (Text == null)
            {
                return null;
            }
            // GetString uses the current UI culture.
            var translation = ResMgr.Value.GetString(Text);
            translation = IsUpperText ? translation.ToUpperInvariant() : translation;
            // For example, Text "Save" translating to "Save", with IsUpperText true and
            // StringFormat "{0}:", gives "SAVE:".
            return string.IsNullOrEmpty(StringFormat) ? translation : string.Format(StringFormat, translation);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            // Any failure, including one from the Lazy factory, is printed and replaced by a fixed
            // placeholder; a Lazy whose factory threw keeps throwing the same exception, so every
            // later lookup also gets the placeholder.
            return "non translated";
        }
    }
    
    public object ProvideValue(IServiceProvider serviceProvider) => GetText();
}
