/*
 * Maps arbitrary keys to image providers and answers image requests by forwarding them to the
 * provider stored under the key.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;

namespace Ixmebex.UIControls
{
    public class ImageProviderCollection : Dictionary<object, IImageProvider>, IMultipleImageProvider
    {
        #region Construction
        public ImageProviderCollection()
        {
        }

        public ImageProviderCollection(int capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// Copies the entries into a new dictionary; the provider objects themselves are shared
        /// with the source collection.
        /// </summary>
        public ImageProviderCollection(ImageProviderCollection collection)
            : base(collection)
        {
        }

        public ImageProviderCollection(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion

        public bool IsImageSupported(object key, ImageSize size)
        {
            // An unknown key reports no support instead of throwing.
            if (!ContainsKey(key))
                return false;

            return this[key].IsImageSupported(size);
        }
        public Image GetImage(object key, ImageSize size)
        {
            // An unknown key throws NullReferenceException here, so callers can check
            // IsImageSupported first.
            if (!ContainsKey(key))
                throw new NullReferenceException();

            return this[key].GetImage(size);
        }
        int IMultipleImageProvider.ImageProviderCount
        {
            get { return this.Count; }
        }
    }
}
