/*
 * Lays out a sequence of image entries in a three-column grid of square cells, each a cached image
 * that runs its entry's command with the entry's Target when tapped. Setting Gallery rebuilds all
 * children and rows. A width change recomputes the cell size and resizes every row to match, so
 * rows stay as tall as the star columns are wide.
 */
using System.Collections.Generic;
using System.Linq;
using AiForms.Effects;
using FENNORIX.Misc;
using Xamarin.Forms;
using static System.Double;

namespace FENNORIX.Controls
{
    class GridGallery : Grid
    {
        public static readonly BindableProperty GalleryProperty = BindableProperty.Create(
            nameof(Gallery), typeof(IEnumerable<Commandable<string>>), typeof(GridGallery), propertyChanged: GalleryChanged);

        static void GalleryChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var gallery = bindable as GridGallery;
            gallery?.UpdateGalleryImages();
        }

        public IEnumerable<Commandable<string>> Gallery
        {
            get => (IEnumerable<Commandable<string>>)GetValue(GalleryProperty);
            set => SetValue(GalleryProperty, value);
        }

        /// <summary>
        /// Starts at 0, so rows built before the first width change are zero high until
        /// OnPropertyChanged sets a size.
        /// </summary>
        double _cellSize;

        double CellSize
        {
            get => _cellSize;
            set
            {
                _cellSize = value;
                UpdateSizes();
            }
        }

        public GridGallery()
        {
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Star }
            };
            ColumnSpacing = 4;
            RowSpacing = 4;
            BackgroundColor = Color.White;
        }

        void UpdateGalleryImages()
        {
            Children.Clear();

            // A null or empty gallery leaves the grid with no children.
            if (Gallery == null || Gallery.Count() == 0)
                return;

            // One row per three items, rounded up: 7 images give ceil(7 / 3.0) = 3 rows.
            var rowCount = (int)System.Math.Ceiling((Gallery.Count() / (double)3));

            RowDefinitions = new RowDefinitionCollection();
            for (var i = 0; i < rowCount; i++)
                RowDefinitions.Add(new RowDefinition { Height = new GridLength(CellSize) });

            int row = 0;
            int col = 0;

            foreach (var commandableImage in Gallery)
            {
                // Items fill left to right and wrap after the third column; the fifth item (index
                // 4) lands at column 1, row 1.
                Children.Add(GetImage(commandableImage), col, row);

                col++;
                if (col >= 3)
                {
                    col = 0;
                    row++;
                }
            }
        }

        void UpdateSizes()
        {
            if (RowDefinitions == null)
                return;

            foreach (var rowDefinition in RowDefinitions)
                rowDefinition.Height = CellSize;
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Subtracts the two 4-unit gaps between three columns: a width of 332 gives (332 - 8)
            // / 3 = 108 per cell.
            if (propertyName == "Width")
                CellSize = (Width - ColumnSpacing * 2) / 3;

        }

        private FFImageLoading.Forms.CachedImage GetImage(Misc.Commandable<string> commandableImage)
        {
            // AspectFill crops each image to fill its square, and DownsampleHeight decodes it at a
            // reduced height.
            var image = new FFImageLoading.Forms.CachedImage
            {
                Source = commandableImage.Target,
                Aspect = Aspect.AspectFill,
                DownsampleHeight = 256
            };

            AddCommand.SetEffectColor(image, Color.Gray);
            // Passes the image source as the command parameter so the handler knows which image
            // was tapped.
            AddCommand.SetCommandParameter(image, commandableImage.Target);
            AddCommand.SetCommand(image, commandableImage.Command);

            return image;
        }
    }
}
