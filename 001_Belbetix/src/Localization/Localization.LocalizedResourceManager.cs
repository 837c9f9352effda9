/*
 * Loads each culture's resources from a separate manifest resource named after the base name, an
 * underscore and the culture name, instead of the usual satellite-assembly lookup. Sets that are
 * found are cached in ResourceSets. Cultures that failed are remembered in missingCultures, so
 * they are not probed again. With tryParents the lookup recurses up the culture's Parent chain,
 * and a missing invariant set throws.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Globalization;
using System.Collections;
using System.Text;

namespace Localization {
    internal class LocalizedResourceManager : ResourceManager {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="baseName"></param>
        /// <param name="assembly"></param>
        public LocalizedResourceManager(string baseName, Assembly assembly)
            : base(baseName, assembly)
        {
        }
        
        /// <summary>
        /// Keys and values are the same CultureInfo, and only ContainsKey is consulted. It is
        /// updated only while the lock on ResourceSets is held.
        /// </summary>
        protected Hashtable missingCultures = new Hashtable();

        /// <summary>
        /// To improve performance, we override InternalGetResourceSet to cache
        /// which CultureInfos we've used.
        /// </summary>
        /// <returns></returns>
        protected override ResourceSet InternalGetResourceSet(
            CultureInfo culture,
            bool createIfNotExists,
            bool tryParents)
        {
            ResourceSet result;
            // Holding one lock keeps the cache check, the load and the missing-culture record
            // consistent. Monitor locks are reentrant, so the recursive parent lookup can take the
            // same lock again.
            lock (this.ResourceSets)
            {
                result = (ResourceSet) this.ResourceSets[culture];
                if (result != null) {
                    return result;
                }

                if (!this.missingCultures.ContainsKey(culture))
                {
                    if (CultureInfo.InvariantCulture.Equals(culture))
                    {
                        // The invariant culture uses the base lookup of the main resource, without
                        // parent fallback.
                        result = base.GetResourceSet(culture, true, false);
                    }
                    else
                    {
                        // For base name "Strings" and culture fr-FR, this gives "Strings_fr-FR". A
                        // new ResourceManager then loads that name as its own invariant set.
                        string resourceFileName = BuildCultureFileName(culture);

                        // Instanciation d'un ResourceManager à la volée et accès à son ResourceSet
                        ResourceManager resourceManager = 
                            new ResourceManager(resourceFileName, MainAssembly);
                        result = resourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, false);
                    }

                    if (result != null)
                    {
                        this.ResourceSets[culture] = result;
                    }
                    else
                    {
                        this.missingCultures[culture] = culture;
                    }
                }

                // Walks up the chain, for example fr-FR, then fr, then invariant. Reaching the
                // invariant culture with nothing found throws instead of recursing again.
                if (result == null && tryParents) {
                    if (culture.Equals(CultureInfo.InvariantCulture)) {
                        string neutralFileName = GetResourceFileName(culture);
                        throw new MissingManifestResourceException("Could not find neutral resource '" + neutralFileName + " in assembly " + MainAssembly.FullName);
                    }
                    result = InternalGetResourceSet(culture.Parent, createIfNotExists, tryParents);
                }
            }

            return result;
        }

        /// <summary>
        /// Get the name of a file for the given culture.
        /// </summary>
        protected override string GetResourceFileName(CultureInfo culture)
        {
            // For example, "Strings_fr-FR.resources", or "Strings.resources" for the invariant
            // culture.
            return this.BuildCultureFileName(culture) + ".resources";
        }
        
        /// <summary>
        /// 
        /// </summary>
        /// <param name="culture"></param>
        /// <returns></returns>
        protected string BuildCultureFileName(CultureInfo culture)
        {
            StringBuilder sb = new StringBuilder(255);
            sb.Append(BaseNameField);
            // The invariant culture gets no suffix, so it maps to the bare base name.
            if (!culture.Equals(CultureInfo.InvariantCulture))
            {
                sb.Append('_');
                sb.Append(culture.Name);
            }
            return sb.ToString();
        }

        public override void ReleaseAllResources()
        {
            base.ReleaseAllResources();

            // Resets the missing-culture record too, so cultures that failed earlier are probed
            // again.
            this.missingCultures = new Hashtable();
        }
    }
}
