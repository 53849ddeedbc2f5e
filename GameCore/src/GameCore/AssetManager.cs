using System.Collections.Generic;

using Microsoft.Xna.Framework.Content;

namespace GameCore
{
    /// <summary>
    ///     Manages asset loading.
    /// </summary>
    public class AssetManager
    {
        /// <summary>
        /// Assets come through this ContentManager, which does its own caching per path, so loading
        /// one path under two aliases gives the same object.
        /// </summary>
        private readonly ContentManager content;
        private readonly Dictionary<string, object> assets = new Dictionary<string, object>();

        public AssetManager(ContentManager contentManager)
        {
            content = contentManager;
        }

        /// <summary>
        ///     Loads an asset and adds it to the internal dictionary.
        /// </summary>
        /// <param name="alias">Used as key in internal dictionary.</param>
        /// <param name="contentPath">The file asset path.</param>
        /// <typeparam name="T">The desired return type of the loaded asset.</typeparam>
        public T Load<T>(string alias, string contentPath) where T : class
        {
            T asset = content.Load<T>(contentPath);
            // Dictionary.Add throws on a duplicate alias, but only after the asset has already
            // been loaded.
            assets.Add(alias, asset);

            return asset;
        }

        /// <summary>
        ///     Adds an existing asset to the internal dictionary.
        /// </summary>
        /// <param name="alias">Used as key in internal dictionary.</param>
        /// <param name="asset">Asset to add.</param>
        /// <typeparam name="T">The desired return type of the loaded asset.</typeparam>
        public T Add<T>(string alias, T asset) where T : class
        {
            // Duplicate aliases throw here too, so an alias can be bound only once.
            assets.Add(alias, asset);
            return asset;
        }

        /// <summary>
        ///     Gets an asset from the internal dictionary.
        /// </summary>
        /// <param name="key">Used as key in internal dictionary.</param>
        /// <typeparam name="T">Asset return type.</typeparam>
        public T GetAsset<T>(string key) where T : class
        {
            // An unknown key throws KeyNotFoundException, while a stored asset of another type
            // yields null.
            return assets[key] as T;
        }
    }
}
