/*
 * Loads form strings from the resources of a separate business-logic assembly, preferring an
 * AO-mode variant of each key when ResourceService reports AO mode. The constructor loads that
 * assembly by its full strong name, and every later lookup goes through GetResourceString, which
 * logs a failure and returns an empty string instead of throwing.
 */
using System;
using System.Reflection;
using System.Resources;

namespace VALNEVIK.Central.Common.AppServices
{
    public class AfCoreResourceManager
    {
        private const string AoModeSuffix = ".AOMode";
        private const string AssemblyFullName = "VALNEVIK.AF.Core.BusinessLogic, Version=5.4.10.76, Culture=neutral, PublicKeyToken=48a770bd06677a25";
        private const string AssemblyFileName = "VALNEVIK.AF.Core.BusinessLogic.dll";
        private const string ResourceBaseName = "VALNEVIK.AF.Core.BusinessLogic.Resources.AFCoreForms";

        private ResourceManager _resManager;

        public AfCoreResourceManager()
        {
            Logger.Instance.Debug(string.Format("Trying to load {0}", AssemblyFileName));
            // Assembly.Load throws if the assembly cannot be resolved, so construction fails
            // rather than leaving a manager with no assembly.
            Assembly afCoreAssembly = Assembly.Load(AssemblyFullName);
            _resManager = new ResourceManager(ResourceBaseName, afCoreAssembly);
        }

        private string GetResourceString(string name)
        {
            String result = string.Empty;
            try
            {
                result = _resManager.GetString(name);
            }
            catch (Exception exp)
            {
                Logger.Instance.Debug("AFCoreResourceManager.GetResourceString() " + name, exp);
            }
            return result;
        }

        public string GetString(string name)
        {
            string result;
            if (ResourceService.IsAOMode)
            {
                result = GetResourceString(name + AoModeSuffix);
                // A missing or empty suffixed entry falls back to the plain key: "Title" first
                // tries "Title.AOMode", then "Title".
                if (string.IsNullOrEmpty(result))
                {
                    result = GetResourceString(name);
                }

            }
            else
            {
                result = GetResourceString(name);
            }

            return result;
        }
    }
}
