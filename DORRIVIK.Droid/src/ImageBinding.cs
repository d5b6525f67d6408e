using System;
using System.ComponentModel;
using System.Reflection;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Android;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Shows a cached picture in an ImageView. The id is read from a Guid or Guid? property of the
    /// bound object, and the view reloads when the cache reports an update for the same id and
    /// type.
    /// </summary>
    public class ImageBinding : BindingBase
    {
        // ImageView wo Daten angezeigt werden
        private ImageView _imageview;

        // Objekt, dessen Property angezeigt wird
        private object _object;

        // Name der Property, dessen Wert angezeigt wird
        private string _propertyName;

        // ID des Bildes bzw. Objekts
        private Guid? _id;

        // Typ des Bildes. In EnumBinaryDataType befinden sich alle Typen.
        private EnumBinaryDataType _pictureType;

        // Ressource ID, falls Bild nicht vorhanden ist
        private int? _defaultPictureID;

        /// <summary>
        /// imageview and obj must not be null, and propertyName must be non-empty; otherwise an
        /// ArgumentNullException is thrown.
        /// </summary>
        public ImageBinding(ImageView imageview, object obj, string propertyName, EnumBinaryDataType picturetype, int? defaultPictureID)
        {
            if (imageview == null) throw new System.ArgumentNullException("'imageview' must be non-null.");
            if (obj == null) throw new System.ArgumentNullException("'obj' must be non-null.");
            if (string.IsNullOrEmpty(propertyName)) throw new System.ArgumentNullException("'propertyName' must be non-empty and non-null.");

            _imageview = imageview;
            // Assigned through the Object setter, so a PropertyChanged handler is attached at
            // construction.
            Object = obj;
            _propertyName = propertyName;
            _pictureType = picturetype;
            _defaultPictureID = defaultPictureID;

            // Auf das ItemUpdated-Ereignis des BinaryDataHelper einklinken, um aktualisierte Bilder neu zu laden.
            EDKMApplication.Current.BinaryDataHelper.ItemUpdated += BinaryDataCache_ItemUpdated;
            // Einmaliges Abrufen des PropertyChangedEvents um
            // das Image initial setzen zu können.
            _object_PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
        }

        /// <summary>
        /// Both id and type must match, because the same Guid may be cached under several picture
        /// types.
        /// </summary>
        private void BinaryDataCache_ItemUpdated(object sender, (Guid, EnumBinaryDataType) e)
        {
            // Nur bei der richtigen ID und dem richtigen Typ das Bild neu laden
            if (e.Item1 == _id && e.Item2 == _pictureType)
                RefreshPicture();
        }

        // Den View als Property bereitstellen
        public override View View
        {
            get { return _imageview; }
        }

        // Objekt, dessen PropertyChanged Event wir überwachen
        public object Object
        {
            get
            {
                return _object;
            }
            // The handler is moved from the old object to the new one, so an object that is
            // replaced stops updating this view.
            protected set
            {
                // Vom bisherigen Objekt abhängen, falls es ein PropertyChanged anbietet.
                if (_object != null && _object is INotifyPropertyChanged)
                {
                    (_object as INotifyPropertyChanged).PropertyChanged -= _object_PropertyChanged;
                }
                _object = value;
                // Falls das neue Objekt ein PropertyChanged anbietet diesem einklinken
                if (_object != null && _object is INotifyPropertyChanged)
                {
                    (_object as INotifyPropertyChanged).PropertyChanged += _object_PropertyChanged;
                }
            }
        }

        // Property, dessen Wert den Inhalt des Views bestimmt
        public string PropertyName
        {
            get
            {
                return _propertyName;
            }
            protected set
            {
                _propertyName = value;
            }
        }

        // Wird der PropertyChanged Event der Bo abgerufen, wird geprüft
        // ob die im Objekt gesetzte Eigenschaft dem Eigenschaftsnamen der Bindung entspricht. Die View wird anschliessend
        // gesetzt.
        private void _object_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            // Only the bound property is handled; changes to other properties are ignored.
            if (e.PropertyName == PropertyName)
            {
                // Per Reflection den Wert der Property im Objekt abfragen.
                PropertyInfo propInfo = null;
                try
                {
                    if (!string.IsNullOrEmpty(PropertyName))
                        propInfo = Object.GetType().GetRuntimeProperty(PropertyName);
                }
                catch (AmbiguousMatchException)
                {
                }

                if (propInfo == null)
                    return;

                var val = propInfo.GetValue(Object);
                // Any value that is not a Guid (including null) clears the id, and the default
                // image is shown.
                if (val is Guid)
                {
                    _id = (Guid)val;
                }
                else if (val is Guid?)
                {
                    _id = (Guid?)val;
                }
                else
                {
                    _id = null;
                }

                RefreshPicture();
            }
        }

        /// <summary>
        /// Falls back to the default image when there is no id, or when the cache returns no bitmap
        /// for (id, type).
        /// </summary>
        private void RefreshPicture()
        {
            if (_id.HasValue)
            {
                var bmp = EDKMApplication.Current.BinaryDataHelper.GetImageData((_id.Value, _pictureType)) as Bitmap;
                if (bmp != null)
                {
                    _imageview.SetImageBitmap(bmp);
                }
                else
                {
                    // Alternativbild setzen, falls kein Bild über ID geholt werden kann
                    SetDefaultImage();
                }
            }
            else
            {
                // Alternativbild setzen, falls kein Bild über ID geholt werden kann
                SetDefaultImage();
            }
        }

        private void SetDefaultImage()
        {
            if (_defaultPictureID.HasValue)
            {
                _imageview.SetImageResource(_defaultPictureID.Value);
            }
            else
            {
                // With no default resource, a fully transparent drawable clears the previous
                // picture.
                _imageview.SetImageDrawable(new ColorDrawable(new Android.Graphics.Color(0, 0, 0, 0)));
            }
        }

        /// <summary>
        /// Unhooks from the application-wide cache event; without this, the helper would keep this
        /// binding and its ImageView alive.
        /// </summary>
        protected override void OnDispose()
        {
            EDKMApplication.Current.BinaryDataHelper.ItemUpdated -= BinaryDataCache_ItemUpdated;
            if (_object is INotifyPropertyChanged)
                (_object as INotifyPropertyChanged).PropertyChanged -= _object_PropertyChanged;
        }
    }
}
