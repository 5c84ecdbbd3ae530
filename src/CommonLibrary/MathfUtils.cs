/*
 * Static math helpers: Bezier curve points in 2D and 3D from three or four control points, the
 * angle from one point to another, clamped linear mapping between ranges, and interpolation of
 * long values.
 */
using UnityEngine;
namespace CommonLibrary
{
    public class MathfUtils
    {
         //4点の座標からベジェ曲線を返す
             public static Vector3 GetBezierVector3From4Points(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, float t)
             {
                // Clamping keeps the point on the curve segment: t of 0 returns p1 and t of 1
                // returns p4, never a point beyond them.
                if(1 < t){
                    t = 1;
                }
                if(t < 0){
                    t = 0;
                }
                 //パラメータtからP(t)を計算
                 float x = Mathf.Pow(1f - t, 3f) * p1.x + 3f * Mathf.Pow(1f - t, 2f) * t * p2.x + 3f * (1f - t) * Mathf.Pow(t, 2f) * p3.x + Mathf.Pow(t, 3f) * p4.x;
                 // Each axis uses the cubic Bernstein weights; at t of 0.5 they are 0.125, 0.375,
                 // 0.375 and 0.125, so x values 0, 0, 4, 4 give 1.5 + 0.5 = 2.
                 float y = Mathf.Pow(1f - t, 3f) * p1.y + 3f * Mathf.Pow(1f - t, 2f) * t * p2.y + 3f * (1f - t) * Mathf.Pow(t, 2f) * p3.y + Mathf.Pow(t, 3f) * p4.y;
                 float z = Mathf.Pow(1f - t, 3f) * p1.z + 3f * Mathf.Pow(1f - t, 2f) * t * p2.z + 3f * (1f - t) * Mathf.Pow(t, 2f) * p3.z + Mathf.Pow(t, 3f) * p4.z;
                 
                 return new Vector3(x, y, z);
             }
             //三点の座標からベジェ曲線を返す
             public static Vector3 GetBezierVector3From3Points(Vector3 p1, Vector3 p2, Vector3 p3, float t)
             {
                 // Same clamping, so t of 1 returns p3 exactly.
                 if(1 < t){
                     t = 1;
                 }
                 if(t < 0){
                     t = 0;
                 }
                 //パラメータtからP(t)を計算
                 float x = Mathf.Pow(1f - t, 2f) * p1.x + 2f * (1f - t) * t * p2.x + Mathf.Pow(t, 2f) * p3.x;
                 // Quadratic weights at t of 0.5 are 0.25, 0.5 and 0.25; x values 0, 4, 0 give 2,
                 // so the curve reaches only half way to the middle control point.
                 float y = Mathf.Pow(1f - t, 2f) * p1.y + 2f * (1f - t) * t * p2.y + Mathf.Pow(t, 2f) * p3.y;
                 float z = Mathf.Pow(1f - t, 2f) * p1.z + 2f * (1f - t) * t * p2.z + Mathf.Pow(t, 2f) * p3.z;
                 
                 return new Vector3(x, y, z);
             }
             public static Vector2 GetBezierVector2From4Points(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, float t)
             {
                // Same clamp and cubic weights as the Vector3 version, applied to x and y only.
                if(1 < t){
                    t = 1;
                }
                if(t < 0){
                    t = 0;
                }
                 //パラメータtからP(t)を計算
                 float x = Mathf.Pow(1f - t, 3f) * p1.x + 3f * Mathf.Pow(1f - t, 2f) * t * p2.x + 3f * (1f - t) * Mathf.Pow(t, 2f) * p3.x + Mathf.Pow(t, 3f) * p4.x;
                 float y = Mathf.Pow(1f - t, 3f) * p1.y + 3f * Mathf.Pow(1f - t, 2f) * t * p2.y + 3f * (1f - t) * Mathf.Pow(t, 2f) * p3.y + Mathf.Pow(t, 3f) * p4.y;
                 
                 return new Vector2(x, y);
             }
             //三点の座標からベジェ曲線を返す
             public static Vector2 GetBezierVector2From3Points(Vector2 p1, Vector2 p2, Vector2 p3, float t)
             {
                 // Same clamp and quadratic weights as the Vector3 version, applied to x and y
                 // only.
                 if(1 < t){
                     t = 1;
                 }
                 if(t < 0){
                     t = 0;
                 }
                 //パラメータtからP(t)を計算
                 float x = Mathf.Pow(1f - t, 2f) * p1.x + 2f * (1f - t) * t * p2.x + Mathf.Pow(t, 2f) * p3.x;
                 float y = Mathf.Pow(1f - t, 2f) * p1.y + 2f * (1f - t) * t * p2.y + Mathf.Pow(t, 2f) * p3.y;
                 
                 return new Vector2(x, y);
             }
        /// <summary>
        /// Gets the aim.
        /// </summary>
        /// <returns>The aim.</returns>
        /// <param name="p1">P1.</param>
        /// <param name="p2">P2.</param>
        public static float GetAim( Vector2 p1, Vector2 p2 ) {
            // Direction is from p1 to p2; swapping the arguments turns the result by 180 degrees.
            float deltaX = p2.x - p1.x;  
            float deltaY = p2.y - p1.y;  
            
            // アークタンジェントを計算  
            float theta = Mathf.Atan2( deltaY, deltaX );  
            
            // Atan2 gives radians in -π..π, so the result lies in -180..180 degrees
            // counterclockwise from the positive x axis; p1 (0,0) and p2 (0,1) give 90.
            return theta*Mathf.Rad2Deg;  
        }
        /// <summary>
        /// Map the specified x, in_min, in_max, out_min and out_max.
        /// 値をマップにあてはめる
        /// </summary>
        /// <param name="x">The x coordinate.</param>
        /// <param name="in_min">In minimum.</param>
        /// <param name="in_max">In max.</param>
        /// <param name="out_min">Out minimum.</param>
        /// <param name="out_max">Out max.</param>
        public static float Map( float x, float in_min, float in_max, float out_min, float out_max ) {
            // x is clamped to the input range first, so the result never leaves the output range;
            // Map(5, 0, 10, 100, 200) gives 5 × 100 / 10 + 100 = 150, and an out_min above out_max
            // reverses the direction.
            if(x < in_min)x = in_min;
            if(in_max < x)x = in_max;
            return (x-in_min) *( out_max-out_min )/( in_max-in_min )+out_min;
        }
        /// <summary>
        /// Lerps the long.
        /// </summary>
        /// <returns>The long.</returns>
        /// <param name="a">Start value.</param>
        /// <param name="b">End value.</param>
        /// <param name="t">T.割合</param>
        public static long LerpLong(long a, long b, float t)
        {
            // t is not clamped, so values outside 0..1 extrapolate, and the scaled difference is
            // truncated toward zero before a is added: a 10, b 20, t 0.25 gives (long)2.5 = 2, so
            // 12.
            return (long)((b - a) * t) + a;
        }
    }
}
