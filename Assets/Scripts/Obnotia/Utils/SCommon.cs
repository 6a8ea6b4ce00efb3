/*
 * Helpers shared across the game: random picks, list shuffling, clamping, parsing of delimited
 * text into numbers or key/value pairs, a Z-axis rotation, and typed reads from a Hashtable. All
 * random helpers draw from the single shared Random in m_random, so they share one sequence of
 * values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Obnotia.Utils
{
    /// <summary>
    /// Common functions
    /// </summary>
    public static class SCommon
    {
        #region Static atributes

        static System.Random m_random = new System.Random();

        public static System.Random random { 
            get { 
                return m_random; 
            } 
        }

        #endregion

        #region Generic functions


        /// <summary>
        /// To clamp a value between a and b
        /// </summary>
        /// <param name="val"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T>
        {
            // For example, Clamp(5, 0, 3) fails the first test and passes the second, so it
            // returns 3.
            if (val.CompareTo(min) < 0)
                return min;
            else if (val.CompareTo(max) > 0)
                return max;
        
            return val;
        }
        #endregion

        #region Arrays
 

        public static int GetRandom(int min, int max){
            // The upper bound is exclusive, so GetRandom(0, 3) returns 0, 1 or 2.
            return random.Next(min, max);    
        }
            
        /// <summary>
        /// Gets a random index for an array of the specified size
        /// </summary>
        /// <param name="arraySize">Size of the array (zero-based)</param>
        /// <param name="avoidIndex">Index that will be avoided</param>
        /// <returns>Random index</returns>
        public static int GetRandomArrayIndex(int arraySize, int avoidIndex = -1){
            // Sizes of 0 or 1 return 0 without checking avoidIndex. Otherwise a hit on avoidIndex
            // steps to the next index with wraparound: with size 4 and avoidIndex 3, a draw of 3
            // becomes 0. One step is enough because size is above 1.
            if(arraySize > 1){
                int res = GetRandom(0, arraySize);
                while(res == avoidIndex){
                    res = (res+1) % arraySize;
                }
                return res;
            }else{
                return 0;
            }
        }

         public static void ShuffleArray<T>(List<T> array){
            for (int i = array.Count-1; i >= 1; i--)
            {
                // This walks the list from the end and swaps each slot with a random slot at or
                // before it. Next() is never negative, so the modulo keeps j within 0..i.
                int j = random.Next() % (i+1);   // O <= j <= i (j = random)   
                T temp = array[j];		    // Switch(A[i],A[j])
                array[j] = array[i];
                array[i] = temp;
            }
        }

        #endregion

        #region Texts
        
        public static double[] ParseStringValues(string data, char spliter = ','){
            string[] array = data.Split(spliter);
            double[] parsedArray = new double[array.Length];
            for (int i = 0; i < array.Length; i++){
                parsedArray[i] = Convert.ToDouble(array[i], System.Globalization.CultureInfo.InvariantCulture);
            }
            return parsedArray;
        }
        
        public static string GetRandomString(string[] list){
            int rnd = random.Next(0, list.Length);
            return list[rnd];
        }

        public static Dictionary<string, string> GetParams(string stringParams){
            Dictionary<string, string> param = new Dictionary<string, string>();
            string[] arrPair = stringParams.Split(';');
            string[] arrIds = null;
            // Pairs are read from last to first, so when a key repeats, the earliest pair is
            // written last and wins: "a:1;b:2;a:3" gives a = "1". Entries without a ':' are
            // skipped, and text after a second ':' is dropped.
            for (int i = arrPair.Length-1; i>=0; i--){
                arrIds = arrPair[i].Split(':');
                if (arrIds.Length >= 2){
                    param[arrIds[0]] = arrIds[1];
                }
            }
            return param;
        }
        #endregion
        
        #region Random elements

        /// <summary>
        /// Creates a RandomSelectorInt based on an array of index 
        /// </summary>
        /// <param name="size">Size of the array</param>
        /// <returns></returns>
        public static SRandomSelectorInt CreateIndexSelector(int size){
            // The buffer holds 0..size-1, so the selector hands out array indices rather than
            // values.
            int[] buffer = new int[size];
            for(int i=0; i<size; i++){
                buffer[i] = i;
            }
            return new SRandomSelectorInt(buffer);
        }
        #endregion

        /// <summary>
        /// Helper for generating a rotation quaternion about the Z axis.
        /// </summary>
        /// <param name="angleDegrees"></param>
        /// <returns></returns>
        public static Quaternion RotateZ(float angleDegrees)
        {
            // A quaternion stores half the rotation angle, so dividing by 360 rather than 180
            // gives half the angle in radians. For 90 degrees, rad is π/4.
            float rad = Mathf.PI * angleDegrees / 360; // Z ccw
            return new Quaternion(0, 0, Mathf.Sin(rad),  Mathf.Cos(rad));
        }

        public static string GetString(Hashtable table, string key) {
            return (string) table[key];
        }

        /// <summary>
        /// Unlike GetString, a missing key returns defaultValue instead of null.
        /// </summary>
        public static string GetOptionalString(Hashtable table, string key, string defaultValue = null) {
            if (table.ContainsKey(key)) {
                return (string) table[key];
            }
            return defaultValue;
        }

        public static bool GetBool(Hashtable table, string key) {
            return (bool) table[key];
        }
        
        public static float GetFloat(Hashtable table, string key) {
            return (float) table[key];
        }
        
        public static int GetInt(Hashtable table, string key) {
            // A boxed float can only be unboxed as a float, so it is cast to float first and then
            // to int. The second cast truncates, so 2.7 becomes 2.
            return (int) (float) table[key];
        }

    }
}
