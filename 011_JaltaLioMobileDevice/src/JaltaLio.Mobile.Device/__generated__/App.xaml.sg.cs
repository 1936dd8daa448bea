/*
 * Builds, in code, the list row cell that shows either a product or a draft item, depending on the
 * bound item's IsDraft value. A two-row root grid holds the content in row 0 and a separator in
 * row 1. The content grid stacks two horizontal views in its first column, and only one of them is
 * visible at a time. Styles and row definitions come from the running application's resources, so
 * Application.Current and its resources must exist before the template is loaded.
 */
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;

namespace JaltaLio.Mobile
{
	/// <summary>
	/// Class App.
	/// Implements the <see cref="Prism.DryIoc.PrismApplication" />
	/// </summary>
	/// <seealso cref="Prism.DryIoc.PrismApplication" />
	public partial class App : global::Prism.DryIoc.PrismApplication
	{
		/// <summary>
		/// Class j.
		/// </summary>
		private sealed partial class j
		{
			/// <summary>
			/// Loads the data template.
			/// </summary>
			internal object LoadDataTemplate ()
			{
				var cell = new ViewCell ();
				var draftView = new StackLayout ();

				// The name scope on the cell registers draftView as "_draftView". StyleId is
				// filled in only when it is still unset.
				var nameScope = new global::Xamarin.Forms.Internals.NameScope ();
				global::Xamarin.Forms.Internals.NameScope.SetNameScope (cell, nameScope);
				((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName ("_draftView", draftView);
				if (draftView.StyleId == null)
					draftView.StyleId = "_draftView";

				// The row definitions are shared through the "ListDivShema" resource. The
				// separator later goes into row 1, and the content grid stays in the default row
				// 0.
				var root = new Grid {
					RowDefinitions = (RowDefinitionCollection)FindResource ("ListDivShema"),
					RowSpacing = 0d
				};

				var content = new Grid { ColumnSpacing = 0d };
				content.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
				// The OnIdiom value converts to 40 units on phones and 70 on every other idiom.
				var secondColumnWidth = new OnIdiom<GridLength> {
					Phone = new GridLength (40),
					Default = new GridLength (70)
				};
				content.ColumnDefinitions.Add (new ColumnDefinition { Width = (GridLength)secondColumnWidth });

				var productView = new StackLayout {
					Margin = new Thickness (5, 0, 0, 0),
					HorizontalOptions = LayoutOptions.StartAndExpand,
					Orientation = StackOrientation.Horizontal,
					Spacing = 0d,
					VerticalOptions = LayoutOptions.Center
				};
				// This binding reads draftView's IsVisible through the inverting converter. When
				// IsDraft is true, the draft view shows and this view hides; when it is false, the
				// reverse happens.
				productView.SetBinding (VisualElement.IsVisibleProperty,
					new Binding ("IsVisible", converter: new InvertedBoolConverter (), source: draftView));

				// For Name "Milk" and Category "Dairy", this label renders "Milk Dairy" with both
				// parts in SpanBold.
				var nameFormatted = new FormattedString ();
				nameFormatted.Spans.Add (BoundSpan ("Name", "SpanBold"));
				nameFormatted.Spans.Add (new Span { Text = " " });
				nameFormatted.Spans.Add (BoundSpan ("Category", "SpanBold"));
				var nameLabel = new Label {
					Style = (Style)FindResource ("BaseLabelBold"),
					FormattedText = nameFormatted
				};
				productView.Children.Add (nameLabel);

				var skuFormatted = new FormattedString ();
				skuFormatted.Spans.Add (BoundSpan ("Sku", null));
				skuFormatted.Spans.Add (new Span { Text = " " });
				skuFormatted.Spans.Add (BoundSpan ("Properties", null));
				var skuLabel = new Label {
					Margin = new Thickness (5, 0, 0, 0),
					Style = (Style)FindResource ("BaseLabel"),
					FormattedText = skuFormatted
				};
				productView.Children.Add (skuLabel);

				content.Children.Add (productView);

				// Unlike productView, these bindings resolve against the cell's binding context,
				// meaning the list item.
				draftView.SetBinding (VisualElement.IsVisibleProperty, "IsDraft");
				draftView.Margin = new Thickness (5, 0, 0, 0);
				draftView.HorizontalOptions = LayoutOptions.StartAndExpand;
				draftView.Orientation = StackOrientation.Horizontal;
				draftView.Spacing = 0d;
				draftView.VerticalOptions = LayoutOptions.Center;

				var gtinLabel = new Label { Style = (Style)FindResource ("BaseLabelBold") };
				gtinLabel.SetBinding (Label.TextProperty, "Gtin");
				draftView.Children.Add (gtinLabel);

				var itemFormatted = new FormattedString ();
				itemFormatted.Spans.Add (BoundSpan ("CompanyPrefix", null));
				itemFormatted.Spans.Add (new Span { Text = " " });
				itemFormatted.Spans.Add (BoundSpan ("ItemNumber", null));
				var itemLabel = new Label {
					Margin = new Thickness (5, 0, 0, 0),
					Style = (Style)FindResource ("BaseLabel"),
					FormattedText = itemFormatted
				};
				draftView.Children.Add (itemLabel);

				content.Children.Add (draftView);
				root.Children.Add (content);

				// The separator sits in root row 1, below the content.
				var separator = new BoxView { Style = (Style)FindResource ("Separator") };
				Grid.SetRow (separator, 1);
				root.Children.Add (separator);

				cell.View = root;
				return cell;
			}

			/// <summary>
			/// Binds a span's text to a path on the item. A null styleKey skips the resource lookup
			/// and leaves the span unstyled.
			/// </summary>
			private static Span BoundSpan (string path, string styleKey)
			{
				var span = new Span ();
				span.SetBinding (Span.TextProperty, path);
				if (styleKey != null)
					span.Style = (Style)FindResource (styleKey);
				return span;
			}

			/// <summary>
			/// Reads the key directly from the current application's resource dictionary.
			/// </summary>
			private static object FindResource (string key)
			{
				return global::Xamarin.Forms.Application.Current.Resources [key];
			}
		}
	}
}
