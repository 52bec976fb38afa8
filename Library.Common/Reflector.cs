/*
 * Creates an instance of a class, given by name, from an assembly loaded by name.
 * CreateObjectNoCache creates a fresh instance on every call; CreateObject shares one through
 * DataCache, keyed by the class name. Load failures are wrapped in a TypeLoadException that names
 * the class and the assembly. A class that is missing from a loadable assembly, or that does not
 * convert to T, yields null instead of an exception.
 */
using System.Reflection;


namespace Library.Common
{
    /// <summary>
    /// 反射
    /// </summary>
    public static class Reflector
    {
        #region 无缓存动态加载程序集
        /// <summary>
        /// 获取无缓存的程序集(加载的类没有做缓存，每次都加载)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="AssemblyPath"></param>
        /// <param name="classNamespace"></param>
        /// <returns></returns>
        public static T CreateObjectNoCache<T>(string AssemblyPath, string classNamespace) where T : class
        {
            object instance = null;
            try
            {
                // Assembly.Load takes an assembly name, not a file path.
                instance = System.Reflection.Assembly.Load(AssemblyPath).CreateInstance(classNamespace);
            }
            catch (System.Exception ex)
            {
                throw new System.TypeLoadException(classNamespace + ", " + AssemblyPath, ex);
            }
            return instance as T;
        } 
        #endregion

        #region 有缓存动态加载程序集
        /// <summary>
        /// 获取有缓存的程序集(加载的类有做缓存,优点不会重复加载类，避免资源浪费）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="AssemblyPath"></param>
        /// <param name="classNamespace"></param>
        /// <returns></returns>
        public static T CreateObject<T>(string AssemblyPath, string classNamespace) where T : class 
        {
            // The cache key is classNamespace alone, so two assemblies with the same class name
            // share one cached instance, and the later AssemblyPath is not used. Every caller gets
            // the same object.
            object instance = DataCache.GetCache(classNamespace);
            if (instance == null)
            {
                try
                {
                    instance = System.Reflection.Assembly.Load(AssemblyPath).CreateInstance(classNamespace);
                    DataCache.SetCache(classNamespace, instance);// 写入缓存 
                }
                catch (System.Exception ex)
                {
                    throw new System.TypeLoadException(classNamespace + ", " + AssemblyPath, ex);
                }
            }
            return instance as T;
        } 
        #endregion
    }
}
