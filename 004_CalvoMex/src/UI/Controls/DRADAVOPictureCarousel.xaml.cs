/*
 * Image carousel that shows one DRADAVOCarouselImage at a time through CurrentImage, chosen from
 * the PictureContents collection. The collection property's change callback moves the
 * CollectionChanged subscription from the old collection to the new one. Both a collection swap
 * and any change inside the collection reset CurrentImage to the first picture. The back and next
 * buttons step through the collection by the current item's index and wrap around at both ends.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CalvoMex.UI.Controls
{
    /// <summary>
    /// Interaction logic for DRADAVOPictureCarousel.xaml
    /// </summary>
    public partial class DRADAVOPictureCarousel : UserControl
    {
        public ObservableCollection<DRADAVOCarouselImage> PictureContents
        {
            get { return (ObservableCollection<DRADAVOCarouselImage>)GetValue(PictureContentsProperty); }
            set { SetValue(PictureContentsProperty, value); }
        }
        public static readonly DependencyProperty PictureContentsProperty =
            DependencyProperty.Register("PictureContents", typeof(ObservableCollection<DRADAVOCarouselImage>), typeof(DRADAVOPictureCarousel), new PropertyMetadata(PictureCollectionPropertyChanged));

        public DRADAVOCarouselImage CurrentImage
        {
            get { return (DRADAVOCarouselImage)GetValue(CurrentImageProperty); }
            set { SetValue(CurrentImageProperty, value); }
        }
        public static readonly DependencyProperty CurrentImageProperty =
            DependencyProperty.Register("CurrentImage", typeof(DRADAVOCarouselImage), typeof(DRADAVOPictureCarousel));

        public DRADAVOPictureCarousel()
        {
            InitializeComponent();
            // Assigning a new collection runs PictureCollectionPropertyChanged, which subscribes
            // to it. The collection is empty, so no image is selected yet.
            PictureContents = new ObservableCollection<DRADAVOCarouselImage>();
            // The XAML binds to CurrentImage with no explicit source, so the control's root element
            // uses the control as its DataContext.
            FrameworkElement localRoot = this.Content as FrameworkElement;
            if (localRoot != null)
                localRoot.DataContext = this;
        }

        private void ContentsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RefreshCarouselImages();
        }

        private void RefreshCarouselImages()
        {
            // Any add, remove, move or replace jumps back to the first picture. If the collection
            // is empty, CurrentImage keeps its previous value.
            if (PictureContents.Count() > 0)
            {
                CurrentImage = PictureContents[0];
            }
        }

        private static void PictureCollectionPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DRADAVOPictureCarousel localSelf = (DRADAVOPictureCarousel)sender;
            ObservableCollection<DRADAVOCarouselImage> localOld = e.OldValue as ObservableCollection<DRADAVOCarouselImage>;
            if (localOld != null)
                localOld.CollectionChanged -= localSelf.ContentsChanged;
            ObservableCollection<DRADAVOCarouselImage> localNew = e.NewValue as ObservableCollection<DRADAVOCarouselImage>;
            if (localNew != null)
                localNew.CollectionChanged += localSelf.ContentsChanged;
            localSelf.RefreshCarouselImages();
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            // With zero or one picture there is nothing to step to.
            if (PictureContents.Count <= 1)
                return;

            int localIndex = PictureContents.IndexOf(CurrentImage);
            // IndexOf returns -1 when CurrentImage is not in the collection, and that case also
            // lands here. With 3 pictures, going back from index 0 selects index 2.
            if (localIndex <= 0)
            {
                CurrentImage = PictureContents.Last();
            }
            else
            {
                CurrentImage = PictureContents[localIndex - 1];
            }
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            if (PictureContents.Count <= 1)
                return;

            int localIndex = PictureContents.IndexOf(CurrentImage);
            // From the last index, for example 2 of 3, this wraps to the first picture. An index
            // of -1 falls to the else branch and selects index 0.
            if ((PictureContents.Count - 1) == localIndex)
            {
                CurrentImage = PictureContents.First();
            }
            else
            {
                CurrentImage = PictureContents[localIndex + 1];
            }
        }
    }
}
