namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        /// <summary>
        /// Destroys the object; a null or already destroyed one is left alone.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj)
                Object.Destroy(obj);
        }
    }
}
