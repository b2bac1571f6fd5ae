// Stand-in for the Unity engine: Shader, a named shader and the global shader properties (kept and readable).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();
        static readonly Dictionary<string, Matrix4x4> globalMatrices = new Dictionary<string, Matrix4x4>();
        static readonly Dictionary<string, Texture> globalTextures = new Dictionary<string, Texture>();

        public Shader(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Any name gives a shader here, made and cached on first use; Unity returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!byName.TryGetValue(name, out Shader s) || !Alive(s))
            {
                s = new Shader(name);
                byName[name] = s;
            }
            return s;
        }

        internal static void ResetGlobals()
        {
            byName.Clear();
            globalMatrices.Clear();
            globalTextures.Clear();
        }

        public static void SetGlobalMatrix(string propertyName, Matrix4x4 mat) { globalMatrices[propertyName] = mat; }
        public static Matrix4x4 GetGlobalMatrix(string propertyName) { return globalMatrices.TryGetValue(propertyName, out Matrix4x4 m) ? m : Matrix4x4.identity; }
        public static void SetGlobalTexture(string propertyName, Texture tex) { globalTextures[propertyName] = tex; }
        public static Texture GetGlobalTexture(string propertyName) { return globalTextures.TryGetValue(propertyName, out Texture t) ? t : null; }
    }
}
