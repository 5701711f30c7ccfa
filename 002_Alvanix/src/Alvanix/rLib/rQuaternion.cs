/*
 * Holds a four-float quaternion and the math for using it as a 3D rotation. X, Y and Z are the
 * vector part and W is the scalar part. Rotations are built from axis angles, Euler angles or a
 * matrix, combined with Multiply, blended with Lerp, Slerp and TurnTo, applied to vectors with
 * Transform, and turned back into a matrix or axis angle. Most operations are an instance method
 * that writes an out parameter, plus a value-returning wrapper and static and operator forms that
 * forward to it, so each formula lives in one place. Nothing is normalized automatically: the
 * rotation formulas assume unit length, which RotationX/Y/Z, RotationAxis and the Euler builders
 * produce.
 */
using System;

namespace Alvanix.rLib
{
#pragma warning disable 0660,0661

    /// <summary>
    /// As a struct it is copied on assignment and when passed by value; the ref overloads pass it
    /// by reference instead.
    /// </summary>
    public struct rQuaternion : IEquatable<rQuaternion>
    {
        /// <summary>
        /// Rotation builders store sin(angle/2) times the axis in X, Y, Z and cos(angle/2) in W.
        /// </summary>
        public float X;
        public float Y;
        public float Z;
        public float W;

        /// <summary>
        /// With a zero vector part and W = 1, Multiply by it returns the other operand unchanged
        /// and Transform returns the vector as is.
        /// </summary>
        public static readonly rQuaternion Identity = new rQuaternion(0.0f, 0.0f, 0.0f, 1.0f);

        #region Constructors

        public rQuaternion(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        /// <summary>
        /// Takes the vector part from xyz directly; it does not build a rotation about an axis,
        /// which RotationAxis does.
        /// </summary>
        public rQuaternion(rVector3 xyz, float w)
        {
            X = xyz.X;
            Y = xyz.Y;
            Z = xyz.Z;
            W = w;
        }

        /// <summary>
        /// Maps the four components one to one, the reverse of ToVector4.
        /// </summary>
        public rQuaternion(rVector4 v)
        {
            X = v.X;
            Y = v.Y;
            Z = v.Z;
            W = v.W;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Four-component Euclidean norm; it is 1 for every rotation the builders here produce.
        /// </summary>
        public float Length()
        {
            return (float)Math.Sqrt(X * X + Y * Y + Z * Z + W * W);
        }

        /// <summary>
        /// Skips the square root; Inverse divides by this.
        /// </summary>
        public float LengthSquared()
        {
            return (X * X + Y * Y + Z * Z + W * W);
        }

        /// <summary>
        /// For unit quaternions this is the cosine of half the angle between the two rotations,
        /// which Angle and Slerp rely on.
        /// </summary>
        public float Dot(rQuaternion q)
        {
            return X * q.X + Y * q.Y + Z * q.Z + W * q.W;
        }

        public float Dot(ref rQuaternion q)
        {
            return X * q.X + Y * q.Y + Z * q.Z + W * q.W;
        }

        public rQuaternion Normalize()
        {
            rQuaternion result;
            Normalize(out result);
            return result;
        }

        /// <summary>
        /// One reciprocal is shared by the four multiplies, e.g. (0,0,3,4) has length 5, factor
        /// 0.2, result (0,0,0.6,0.8). A zero quaternion makes factor infinite and every component
        /// NaN (0 times infinity), so the input must be nonzero.
        /// </summary>
        public void Normalize(out rQuaternion result)
        {
            float factor = 1f / Length();
            result.X = X * factor;
            result.Y = Y * factor;
            result.Z = Z * factor;
            result.W = W * factor;
        }

        public rQuaternion Conjugate()
        {
            rQuaternion result;
            Conjugate(out result);
            return result;
        }

        /// <summary>
        /// Negating the vector part reverses the rotation; for unit quaternions this equals Inverse
        /// without the division.
        /// </summary>
        public void Conjugate(out rQuaternion result)
        {
            result.X = -X;
            result.Y = -Y;
            result.Z = -Z;
            result.W = W;
        }

        public rQuaternion Inverse()
        {
            rQuaternion result;
            Inverse(out result);
            return result;
        }

        /// <summary>
        /// Conjugate divided by the squared length, so q * Inverse(q) is Identity for any nonzero
        /// q. Example: (0,0,0,2) has squared length 4 and inverse (0,0,0,0.5); a zero quaternion
        /// gives non-finite components.
        /// </summary>
        public void Inverse(out rQuaternion result)
        {
            float factor = 1f / LengthSquared();
            result.X = -X * factor;
            result.Y = -Y * factor;
            result.Z = -Z * factor;
            result.W = W * factor;
        }

        public rQuaternion Slerp(rQuaternion q, float f)
        {
            rQuaternion result;
            Slerp(ref q, f, out result);
            return result;
        }

        /// <summary>
        /// Spherical interpolation from this (f = 0) to q (f = 1) at constant angular speed.
        /// </summary>
        public void Slerp(ref rQuaternion q, float f, out rQuaternion result)
        {
            // f outside (0, 1) returns the nearer end point unchanged, so Slerp never
            // extrapolates.
            if (f <= 0f) { result = this; return; }
            if (f >= 1f) { result = q; return; }

            // cos is the 4D dot product, the cosine of the angle between the inputs on the unit
            // sphere.
            float cos = X * q.X + Y * q.Y + Z * q.Z + W * q.W;
            // The starting weights are plain Lerp weights; they stay in use whenever the sine
            // formula below is skipped.
            float factor0 = 1f - f;
            float factor1 = f;

            // At or above this threshold the inputs are nearly equal and the linear weights are
            // kept.
            if (cos < 0.998047f)
            {
                // q and -q are the same rotation; negating factor1 blends toward -q, so the path
                // takes the shorter arc. The clamp keeps Acos in range if rounding pushed the
                // flipped dot above 1.
                if (cos < 0f)
                {
                    cos = -cos;
                    factor1 = -factor1;
                    if (cos > 1f) cos = 1f;
                }

                // Example: this = Identity, q = RotationZ(pi/2) = (0,0,0.7071,0.7071), f = 0.5;
                // cos = 0.7071, rad = 0.7854, sin = 0.7071, both weights become sin(0.3927)/0.7071
                // = 0.5412, giving (0,0,0.3827,0.9239), which is RotationZ(pi/4).
                float rad = (float)Math.Acos(cos);
                float sin = (float)Math.Sin(rad);
                // This guard matters when the original dot was near -1: after the flip cos is near
                // 1 and rad near 0, so the linear weights (with factor1 negated) are kept rather
                // than dividing by a near-zero sine.
                if (sin > 5.0e-5f)
                {
                    factor0 = (float)Math.Sin(factor0 * rad) / sin;
                    factor1 = (float)Math.Sin(factor1 * rad) / sin;
                }
            }

            // The weights apply to the unflipped q, so a negative factor1 is what targets -q.
            result.X = X * factor0 + q.X * factor1;
            result.Y = Y * factor0 + q.Y * factor1;
            result.Z = Z * factor0 + q.Z * factor1;
            result.W = W * factor0 + q.W * factor1;
        }

        public rQuaternion Lerp(rQuaternion q, float f)
        {
            rQuaternion result;
            Lerp(ref q, f, out result);
            return result;
        }

        /// <summary>
        /// Componentwise blend with no clamping, no sign flip and no renormalization, so f outside
        /// [0,1] extrapolates. Example: Identity and (0,0,0.7071,0.7071) at f = 0.5 give
        /// (0,0,0.3536,0.8536), length 0.9239, which needs Normalize before use as a rotation.
        /// </summary>
        public void Lerp(ref rQuaternion q, float f, out rQuaternion result)
        {
            float factor0 = 1f - f;
            result.X = X * factor0 + q.X * f;
            result.Y = Y * factor0 + q.Y * f;
            result.Z = Z * factor0 + q.Z * f;
            result.W = W * factor0 + q.W * f;
        }

        public rQuaternion Log()
        {
            rQuaternion result;
            Log(out result);
            return result;
        }

        /// <summary>
        /// For a unit quaternion (axis*sin(a), cos(a)) this returns (axis*a, 0): rad recovers a
        /// from W, and scale = rad/sin rescales the vector part.
        /// </summary>
        public void Log(out rQuaternion result)
        {
            // Clamping keeps Acos defined when a near-unit W drifts slightly past ±1.
            float w = W < -1f ? -1f : (W > 1f ? 1f : W);
            float rad = (float)Math.Acos(w);
            float sin = (float)Math.Sin(rad);
            // A non-positive sin, as at W = 1, zeroes the vector part instead of dividing by it.
            float scale = (sin <= 0f) ? 0f : rad / sin;

            // Example: RotationZ(pi/2) = (0,0,0.7071,0.7071) gives rad = 0.7854, scale = 1.1107,
            // result (0,0,0.7854,0); Exp maps it back.
            result.X = X * scale;
            result.Y = Y * scale;
            result.Z = Z * scale;
            result.W = 0f;
        }

        public rQuaternion Exp()
        {
            rQuaternion result;
            Exp(out result);
            return result;
        }
        
        /// <summary>
        /// Reverse of Log: W is not read, the vector part is taken as axis*a, and the result
        /// (axis*sin(a), cos(a)) has unit length. Example: (0,0,0.7854,0) gives length 0.7854,
        /// scale 0.9003, result (0,0,0.7071,0.7071).
        /// </summary>
        public void Exp(out rQuaternion result)
        {
            float length = (float)Math.Sqrt(X * X + Y * Y + Z * Z);
            // A zero vector (length 0) gives scale 0, so the result is
            // identity.
            float scale = (length <= 0f) ? 0f : (float)Math.Sin(length) / length;

            result.X = X * scale;
            result.Y = Y * scale;
            result.Z = Z * scale;
            result.W = (float)Math.Cos(length);
        }

        public rQuaternion TurnTo(rQuaternion q, float angle)
        {
            rQuaternion result;
            TurnTo(ref q, angle, out result);
            return result;
        }
      
        /// <summary>
        /// Turns this toward q by at most angle radians; once the remaining angle fits in the step,
        /// q itself is returned, so repeated calls land exactly on it.
        /// </summary>
        public void TurnTo(ref rQuaternion q, float angle, out rQuaternion result)
        {
            // Example: this = Identity, q = RotationZ(pi/2) gives angle_min = pi/2; a step of pi/4
            // slerps with f = 0.5 to RotationZ(pi/4), and a step of pi/2 or more returns q.
            float angle_min = this.Angle(q);

            // Equal inputs give angle_min = 0, so any step of 0 or more returns q; a negative step
            // makes f <= 0, which Slerp turns into this unchanged.
            if (angle >= angle_min)
                result = q;
            else
                result = this.Slerp(q, angle / angle_min);
        }
        
        public float Angle(rQuaternion q)
        {
            return Angle(ref q);
        }

        /// <summary>
        /// Returns the angle between the rotations in [0, pi]: |dot| is the cosine of half that
        /// angle, so the Acos result is doubled. The absolute value makes q and -q count as the
        /// same rotation, and the clamp guards Acos against rounding above 1.
        /// </summary>
        public float Angle(ref rQuaternion q)
        {
            float rad = Dot(ref q);

            if (rad < 0f) rad = -rad;
            if (rad > 1f) rad = 1f;

            rad = (float)Math.Acos(rad);
            return rad + rad;
        }

        public rVector4 Transform(rVector4 v)
        {
            rVector4 result;
            Transform(ref v, out result);
            return result;
        }
        
        /// <summary>
        /// Rotates xyz by v' = v + 2u×(W v + u×v) with u = (X,Y,Z); xx, yy, zz hold W v + u×v. The
        /// formula assumes a unit quaternion, and the vector's W passes through untouched.
        /// </summary>
        public void Transform(ref rVector4 v, out rVector4 result)
        {
            float xx = W * v.X + Y * v.Z - Z * v.Y;
            float yy = W * v.Y - X * v.Z + Z * v.X;
            float zz = W * v.Z + X * v.Y - Y * v.X;

            // Example: RotationZ(pi/2) = (0,0,s,s) with s = 0.7071 on v = (1,0,0): xx = s, yy = s,
            // zz = 0, result (0,1,0).
            result.X = (Y * zz - Z * yy) * 2f + v.X;
            result.Y = (Z * xx - X * zz) * 2f + v.Y;
            result.Z = (X * yy - Y * xx) * 2f + v.Z;
            result.W = v.W;
        }

        public rVector3 Transform(rVector3 v)
        {
            rVector3 result;
            Transform(ref v, out result);
            return result;
        }

        /// <summary>
        /// Same formula as the rVector4 overload without the fourth component.
        /// </summary>
        public void Transform(ref rVector3 v, out rVector3 result)
        {
            float xx = W * v.X + Y * v.Z - Z * v.Y;
            float yy = W * v.Y - X * v.Z + Z * v.X;
            float zz = W * v.Z + X * v.Y - Y * v.X;

            result.X = (Y * zz - Z * yy) * 2f + v.X;
            result.Y = (Z * xx - X * zz) * 2f + v.Y;
            result.Z = (X * yy - Y * xx) * 2f + v.Z;
        }
        
        public rVector2 Transform(rVector2 v)
        {
            rVector2 result;
            Transform(ref v, out result);
            return result;
        }
        
        /// <summary>
        /// Treats v as (v.X, v.Y, 0): terms that would multiply the zero Z are dropped from xx, yy,
        /// zz, and the rotated Z is discarded, so any part of the rotation that tilts out of the XY
        /// plane is lost.
        /// </summary>
        public void Transform(ref rVector2 v, out rVector2 result)
        {
            float xx = W * v.X - Z * v.Y;
            float yy = W * v.Y + Z * v.X;
            float zz = X * v.Y - Y * v.X;

            result.X = (Y * zz - Z * yy) * 2f + v.X;
            result.Y = (Z * xx - X * zz) * 2f + v.Y;
        }

        public rQuaternion Add(rQuaternion q)
        {
            rQuaternion result;
            Add(ref q, out result);
            return result;
        }
        
        /// <summary>
        /// Componentwise sum; it does not compose rotations, Multiply does.
        /// </summary>
        public void Add(ref rQuaternion q, out rQuaternion result)
        {
            result.X = X + q.X;
            result.Y = Y + q.Y;
            result.Z = Z + q.Z;
            result.W = W + q.W;
        }

        public rQuaternion Subtract(rQuaternion q)
        {
            rQuaternion result;
            Subtract(ref q, out result);
            return result;
        }

        public void Subtract(ref rQuaternion q, out rQuaternion result)
        {
            result.X = X - q.X;
            result.Y = Y - q.Y;
            result.Z = Z - q.Z;
            result.W = W - q.W;
        }
        
        public rQuaternion Multiply(rQuaternion q)
        {
            rQuaternion result;
            Multiply(ref q, out result);
            return result;
        }
        
        /// <summary>
        /// Hamilton product this * q: W is W*q.W minus the dot of the vector parts, and the vector
        /// is W*q.v + q.W*v + v×q.v. It is not commutative; under Transform, a * b rotates by b
        /// first and then by a. Example: RotationZ(pi/2) * RotationZ(pi/2) = (0,0,1,0) =
        /// RotationZ(pi).
        /// </summary>
        public void Multiply(ref rQuaternion q, out rQuaternion result)
        {
            result.X = W * q.X + X * q.W + Y * q.Z - Z * q.Y;
            result.Y = W * q.Y - X * q.Z + Y * q.W + Z * q.X;
            result.Z = W * q.Z + X * q.Y - Y * q.X + Z * q.W;
            result.W = W * q.W - X * q.X - Y * q.Y - Z * q.Z;
        }

        public rQuaternion Multiply(float f)
        {
            rQuaternion result;
            Multiply(f, out result);
            return result;
        }

        public void Multiply(float f, out rQuaternion result)
        {
            result.X = X * f;
            result.Y = Y * f;
            result.Z = Z * f;
            result.W = W * f;
        }
        
        public rQuaternion Divide(float f)
        {
            rQuaternion result;
            Divide(f, out result);
            return result;
        }
        
        /// <summary>
        /// One reciprocal then four multiplies; f = 0 gives infinite or NaN components.
        /// </summary>
        public void Divide(float f, out rQuaternion result)
        {
            float recip = 1 / f;
            result.X = X * recip;
            result.Y = Y * recip;
            result.Z = Z * recip;
            result.W = W * recip;
        }

        public rQuaternion Negate()
        {
            rQuaternion result;
            Negate(out result);
            return result;
        }
        
        /// <summary>
        /// All four components flip, so Transform gives the same rotation, but Equals and == treat
        /// q and -q as different.
        /// </summary>
        public void Negate(out rQuaternion result)
        {
            result.X = -X;
            result.Y = -Y;
            result.Z = -Z;
            result.W = -W;
        }

        public rVector4 ToVector4()
        {
            rVector4 result;
            ToVector4(out result);
            return result;
        }

        public void ToVector4(out rVector4 result)
        {
            result.X = X;
            result.Y = Y;
            result.Z = Z;
            result.W = W;
        }

        public rMatrix4 ToMatrix4()
        {
            rMatrix4 result;
            ToMatrix4(out result);
            return result;
        }

        /// <summary>
        /// Builds the rotation matrix of a unit quaternion; each "two" value is twice the named
        /// product, computed once and shared across entries. Rows hold the images of the axes under
        /// Transform, e.g. RotationZ(pi/2) gives row 1 = (0,1,0) and row 2 = (-1,0,0).
        /// </summary>
        public void ToMatrix4(out rMatrix4 result)
        {
            float twoX = X + X;
            float twoY = Y + Y;
            float twoZ = Z + Z;

            float twoXX = X * twoX;
            float twoYY = Y * twoY;
            float twoZZ = Z * twoZ;

            float twoXZ = Z * twoX;
            float twoXY = X * twoY;
            float twoYZ = Y * twoZ;

            float twoWX = W * twoX;
            float twoWY = W * twoY;
            float twoWZ = W * twoZ;
            
            result.M11 = 1f - twoYY - twoZZ;
            result.M12 = twoXY + twoWZ;
            result.M13 = twoXZ - twoWY;
            
            result.M21 = twoXY - twoWZ;
            result.M22 = 1f - twoXX - twoZZ;
            result.M23 = twoYZ + twoWX;
            
            result.M31 = twoXZ + twoWY;
            result.M32 = twoYZ - twoWX;
            result.M33 = 1f - twoXX - twoYY;
            
            // The fourth row and column are set to identity, so the matrix carries no translation.
            result.M14 = result.M24 = result.M34 = 0f;
            result.M41 = result.M42 = result.M43 = 0f;
            result.M44 = 1f;
        }

        /// <summary>
        /// The vector part is copied unscaled and angle = 2*acos(W), e.g. RotationX(pi/2) has W =
        /// 0.7071 and gives pi/2. W outside [-1,1] makes Acos return NaN.
        /// </summary>
        public void ToAxisAngle(out rVector3 axis, out float angle)
        {
            axis.X = X;
            axis.Y = Y;
            axis.Z = Z;
            angle = (float)Math.Acos(W) * 2f;
        }

        /// <summary>
        /// Compares the length, not its square, against 1; Normalize reaches 1 only up to float
        /// rounding, so epsilon must be above zero.
        /// </summary>
        public bool IsUnit(float epsilon)
        {
            return Math.Abs(Length() - 1.0f) <= epsilon;
        }

        /// <summary>
        /// Exact test, so -Identity, or RotationZ(2*pi) with W = -1, returns false although neither
        /// rotates anything.
        /// </summary>
        public bool IsIdentity()
        {
            return (X == 0.0f) && (Y == 0.0f) && (Z == 0.0f) && (W == 1.0f);
        }

        public bool IsInfinity()
        {
            return (float.IsInfinity(X) || float.IsInfinity(Y) || float.IsInfinity(Z) || float.IsInfinity(W));
        }

        /// <summary>
        /// True, for example, after Normalize or Inverse of a zero quaternion.
        /// </summary>
        public bool IsNaN()
        {
            return (float.IsNaN(X) || float.IsNaN(Y) || float.IsNaN(Z) || float.IsNaN(W));
        }


        /// <summary>
        /// Per-component tolerance; q and -q are not equal under it although both give the same
        /// rotation.
        /// </summary>
        public bool Equals(rQuaternion q, float epsilon)
        {
            return
                (Math.Abs(X - q.X) <= epsilon) &&
                (Math.Abs(Y - q.Y) <= epsilon) &&
                (Math.Abs(Z - q.Z) <= epsilon) &&
                (Math.Abs(W - q.W) <= epsilon);
        }

        /// <summary>
        /// Exact float comparison: a NaN component makes it false even against itself, while 0 and
        /// -0 compare equal.
        /// </summary>
        public bool Equals(rQuaternion q)
        {
            return
                (X == q.X) &&
                (Y == q.Y) &&
                (Z == q.Z) &&
                (W == q.W);
        }

        /// <summary>
        /// Null or another type gives false; a boxed rQuaternion is unboxed and compared exactly.
        /// </summary>
        public override bool Equals(object o)
        {
            return (o is rQuaternion) ? Equals((rQuaternion)o) : false;
        }

        /// <summary>
        /// Six decimals per component, formatted with the current culture.
        /// </summary>
        public override string ToString()
        {
            return string.Format("({0:F6},{1:F6},{2:F6},{3:F6})", X, Y, Z, W);
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode() ^ W.GetHashCode();
        }

        #endregion


        #region Public Static Methods

        public static rQuaternion FromMatrix4(rMatrix4 m)
        {
            rQuaternion result;
            FromMatrix4(ref m, out result);
            return result;
        }
        
        /// <summary>
        /// Reverse of ToMatrix4 for a rotation matrix without scale. The branch is chosen so that
        /// the square root argument is large, which keeps scale from dividing by a small number.
        /// </summary>
        public static void FromMatrix4(ref rMatrix4 m, out rQuaternion result)
        {
            // Convert the 3×3 portion of a 4×4 matrix into a rQuaternion

            float sum = m.M11 + m.M22 + m.M33;
            // Positive trace means W is the largest part. Example: the RotationZ(pi/2) matrix from
            // ToMatrix4 has trace 1, so sqrt = 0.7071, scale = 0.3536, Z = (1 - (-1))*0.3536 =
            // 0.7071, W = 0.7071.
            if (sum > 0f)
            {
                float sqrt = (float)Math.Sqrt(sum + 1f) * 0.5f;
                float scale = 0.25f / sqrt;

                result.X = (m.M23 - m.M32) * scale;
                result.Y = (m.M31 - m.M13) * scale;
                result.Z = (m.M12 - m.M21) * scale;
                result.W = sqrt;
            }
            else if ((m.M11 > m.M22) && (m.M11 > m.M33))
            {
                // Otherwise the largest diagonal entry picks which of X, Y, Z is computed
                // directly. Example: RotationX(pi) has diagonal (1,-1,-1) and trace -1, so this
                // branch gives sqrt = 1 and the quaternion (1,0,0,0).
                float sqrt = (float)Math.Sqrt(m.M11 - m.M22 - m.M33 + 1.0f) * 0.5f;
                float scale = 0.25f / sqrt;

                result.X = sqrt;
                result.Y = (m.M21 + m.M12) * scale;
                result.Z = (m.M31 + m.M13) * scale;
                result.W = (m.M23 - m.M32) * scale;
            }
            else if (m.M22 > m.M33)
            {
                // Ties fall through: when M11 is not strictly greater than both others, Y or Z is
                // taken as the direct component.
                float sqrt = (float)Math.Sqrt(m.M22 - m.M33 - m.M11 + 1.0f) * 0.5f;
                float scale = 0.25f / sqrt;

                result.X = (m.M21 + m.M12) * scale;
                result.Y = sqrt;
                result.Z = (m.M32 + m.M23) * scale;
                result.W = (m.M31 - m.M13) * scale;
            }
            else
            {
                float sqrt = (float)Math.Sqrt(m.M33 - m.M11 - m.M22 + 1.0f) * 0.5f;
                float scale = 0.25f / sqrt;

                result.X = (m.M31 + m.M13) * scale;
                result.Y = (m.M32 + m.M23) * scale;
                result.Z = sqrt;
                result.W = (m.M12 - m.M21) * scale;
            }
        }

        public static rQuaternion RotationAxis(rVector3 axis, float angle)
        {
            rQuaternion result;
            RotationAxis(ref axis, angle, out result);
            return result;
        }
        
        /// <summary>
        /// The sine is divided by the axis length, so the axis need not be unit, but a zero axis
        /// gives a non-finite result. Example: axis (0,0,2) and angle pi/2 give sin = 0.7071/2 and
        /// the result (0,0,0.7071,0.7071).
        /// </summary>
        public static void RotationAxis(ref rVector3 axis, float angle, out rQuaternion result)
        {
            angle *= 0.5f;
            float sin = (float)Math.Sin(angle) / axis.Length();
            result.X = axis.X * sin;
            result.Y = axis.Y * sin;
            result.Z = axis.Z * sin;
            result.W = (float)Math.Cos(angle);
        }

        public static rQuaternion RotationX(float angle)
        {
            rQuaternion result;
            RotationX(angle, out result);
            return result;
        }
        
        /// <summary>
        /// Angle in radians, halved: RotationX(pi/2) = (0.7071,0,0,0.7071), and under Transform a
        /// positive angle turns Y toward Z.
        /// </summary>
        public static void RotationX(float angle, out rQuaternion result)
        {
            angle *= 0.5f;
            result.X = (float)Math.Sin(angle);
            result.Y = 0.0f;
            result.Z = 0.0f;
            result.W = (float)Math.Cos(angle);
        }

        public static rQuaternion RotationY(float angle)
        {
            rQuaternion result;
            RotationY(angle, out result);
            return result;
        }
        
        /// <summary>
        /// Under Transform a positive angle turns Z toward X.
        /// </summary>
        public static void RotationY(float angle, out rQuaternion result)
        {
            angle *= 0.5f;
            result.X = 0.0f;
            result.Y = (float)Math.Sin(angle);
            result.Z = 0.0f;
            result.W = (float)Math.Cos(angle);
        }
        
        public static rQuaternion RotationZ(float angle)
        {
            rQuaternion result;
            RotationZ(angle, out result);
            return result;
        }
        
        /// <summary>
        /// Under Transform a positive angle turns X toward Y, e.g. pi/2 maps (1,0,0) to (0,1,0).
        /// </summary>
        public static void RotationZ(float angle, out rQuaternion result)
        {
            angle *= 0.5f;
            result.X = 0.0f;
            result.Y = 0.0f;
            result.Z = (float)Math.Sin(angle);
            result.W = (float)Math.Cos(angle);
        }

        public static rQuaternion RotationZyx(float x, float y, float z)
        {
            rQuaternion result;
            RotationZyx(x, y, z, out result);
            return result;
        }

        /// <summary>
        /// This is RotationZ(z) * RotationY(y) * RotationX(x) multiplied out, so under Transform
        /// the vector turns about X first, then Y, then Z; c and s hold the half-angle cosines and
        /// sines.
        /// </summary>
        public static void RotationZyx(float x, float y, float z, out rQuaternion result)
        {
            rVector3 c, s;
            RotationVector(x, y, z, out c, out s);

            result.X = c.Z * c.Y * s.X - s.Z * s.Y * c.X;
            result.Y = c.X * c.Z * s.Y + c.Y * s.Z * s.X;
            result.Z = c.X * c.Y * s.Z - c.Z * s.Y * s.X;
            result.W = c.Z * c.Y * c.X + s.Z * s.Y * s.X;
        }

        /// <summary>
        /// The angles are read from the vector's matching components, here and in the other Euler
        /// overloads.
        /// </summary>
        public static rQuaternion RotationZyx(rVector3 angles)
        {
            rQuaternion result;
            RotationZyx(angles.X, angles.Y, angles.Z, out result);
            return result;
        }

        public static void RotationZyx(ref rVector3 angles, out rQuaternion result)
        {
            RotationZyx(angles.X, angles.Y, angles.Z, out result);
        }

        public static rQuaternion RotationYxz(float x, float y, float z)
        {
            rQuaternion result;
            RotationYxz(x, y, z, out result);
            return result;
        }

        /// <summary>
        /// This is RotationY(y) * RotationX(x) * RotationZ(z) multiplied out; under Transform it
        /// applies Z, then X, then Y.
        /// </summary>
        public static void RotationYxz(float x, float y, float z, out rQuaternion result)
        {
            rVector3 c, s;
            RotationVector(x, y, z, out c, out s);

            result.X = c.Z * c.Y * s.X + c.X * s.Y * s.Z;
            result.Y = c.Z * c.X * s.Y - c.Y * s.X * s.Z;
            result.Z = c.Y * c.X * s.Z - c.Z * s.Y * s.X;
            result.W = c.Y * c.X * c.Z + s.Y * s.X * s.Z;
        }

        public static rQuaternion RotationYxz(rVector3 angles)
        {
            rQuaternion result;
            RotationYxz(angles.X, angles.Y, angles.Z, out result);
            return result;
        }

        public static void RotationYxz(ref rVector3 angles, out rQuaternion result)
        {
            RotationYxz(angles.X, angles.Y, angles.Z, out result);
        }

        public static rQuaternion RotationXzy(float x, float y, float z)
        {
            rQuaternion result;
            RotationXzy(x, y, z, out result);
            return result;
        }
        
        /// <summary>
        /// This is RotationX(x) * RotationZ(z) * RotationY(y) multiplied out; under Transform it
        /// applies Y, then Z, then X.
        /// </summary>
        public static void RotationXzy(float x, float y, float z, out rQuaternion result)
        {
            rVector3 c, s;
            RotationVector(x, y, z, out c, out s);

            result.X = c.Y * c.Z * s.X - s.Y * s.Z * c.X;
            result.Y = s.Y * c.Z * c.X - c.Y * s.Z * s.X;
            result.Z = c.Y * s.Z * c.X + s.Y * c.Z * s.X;
            result.W = c.Y * c.Z * c.X + s.Y * s.Z * s.X;
        }

        public static rQuaternion RotationXzy(rVector3 angles)
        {
            rQuaternion result;
            RotationXzy(angles.X, angles.Y, angles.Z, out result);
            return result;
        }
        
        public static void RotationXzy(ref rVector3 angles, out rQuaternion result)
        {
            RotationXzy(angles.X, angles.Y, angles.Z, out result);
        }

        public static rQuaternion RotationXyz(float x, float y, float z)
        {
            rQuaternion result;
            RotationXyz(x, y, z, out result);
            return result;
        }
        
        /// <summary>
        /// This is RotationX(x) * RotationY(y) * RotationZ(z) multiplied out; under Transform it
        /// applies Z, then Y, then X.
        /// </summary>
        public static void RotationXyz(float x, float y, float z, out rQuaternion result)
        {
            rVector3 c, s;
            RotationVector(x, y, z, out c, out s);

            result.X = c.Z * c.Y * s.X + c.X * s.Y * s.Z;
            result.Y = c.Z * s.Y * c.X - c.Y * s.X * s.Z;
            result.Z = c.Y * s.Z * c.X + c.Z * s.Y * s.X;
            result.W = c.Y * c.X * c.Z - s.Y * s.X * s.Z;
        }

        public static rQuaternion RotationXyz(rVector3 angles)
        {
            rQuaternion result;
            RotationXyz(angles.X, angles.Y, angles.Z, out result);
            return result;
        }
        
        public static void RotationXyz(ref rVector3 angles, out rQuaternion result)
        {
            RotationXyz(angles.X, angles.Y, angles.Z, out result);
        }

        public static rQuaternion RotationYzx(float x, float y, float z)
        {
            rQuaternion result;
            RotationYzx(x, y, z, out result);
            return result;
        }
        
        /// <summary>
        /// This is RotationY(y) * RotationZ(z) * RotationX(x) multiplied out; under Transform it
        /// applies X, then Z, then Y.
        /// </summary>
        public static void RotationYzx(float x, float y, float z, out rQuaternion result)
        {
            rVector3 c, s;
            RotationVector(x, y, z, out c, out s);

            result.X = c.Y * c.Z * s.X + s.Y * s.Z * c.X;
            result.Y = s.Y * c.Z * c.X + c.Y * s.Z * s.X;
            result.Z = c.Y * s.Z * c.X - s.Y * c.Z * s.X;
            result.W = c.Y * c.Z * c.X - s.Y * s.Z * s.X;
        }

        public static rQuaternion RotationYzx(rVector3 angles)
        {
            rQuaternion result;
            RotationYzx(angles.X, angles.Y, angles.Z, out result);
            return result;
        }
        
        public static void RotationYzx(ref rVector3 angles, out rQuaternion result)
        {
            RotationYzx(angles.X, angles.Y, angles.Z, out result);
        }

        public static rQuaternion RotationZxy(float x, float y, float z)
        {
            rQuaternion result;
            RotationZxy(x, y, z, out result);
            return result;
        }
        
        /// <summary>
        /// This is RotationZ(z) * RotationX(x) * RotationY(y) multiplied out; under Transform it
        /// applies Y, then X, then Z.
        /// </summary>
        public static void RotationZxy(float x, float y, float z, out rQuaternion result)
        {
            rVector3 c, s;
            RotationVector(x, y, z, out c, out s);

            result.X = c.Y * c.Z * s.X - s.Y * s.Z * c.X;
            result.Y = c.Z * s.Y * c.X + c.Y * s.Z * s.X;
            result.Z = c.Y * c.X * s.Z + c.Z * s.X * s.Y;
            result.W = c.Z * c.X * c.Y - s.Z * s.Y * s.X;
        }

        public static rQuaternion RotationZxy(rVector3 angles)
        {
            rQuaternion result;
            RotationZxy(angles.X, angles.Y, angles.Z, out result);
            return result;
        }
        
        public static void RotationZxy(ref rVector3 angles, out rQuaternion result)
        {
            RotationZxy(angles.X, angles.Y, angles.Z, out result);
        }
        
        /// <summary>
        /// The static members from here on forward to the instance methods, with the first
        /// quaternion acting as this.
        /// </summary>
        public static float Length(rQuaternion q)
        {
            return q.Length();
        }
        
        public static float Length(ref rQuaternion q)
        {
            return q.Length();
        }
        
        public static float LengthSquared(rQuaternion q)
        {
            return q.LengthSquared();
        }
        
        public static float LengthSquared(ref rQuaternion q)
        {
            return q.LengthSquared();
        }
        
        public static float Dot(rQuaternion q1, rQuaternion q2)
        {
            return q1.Dot(q2);
        }

        public static float Dot(ref rQuaternion q1, ref rQuaternion q2)
        {
            return q1.Dot(q2);
        }

        public static rQuaternion Normalize(rQuaternion q)
        {
            rQuaternion result;
            q.Normalize(out result);
            return result;
        }
        
        public static void Normalize(ref rQuaternion q, out rQuaternion result)
        {
            q.Normalize(out result);
        }
        
        public static rQuaternion Conjugate(rQuaternion q)
        {
            rQuaternion result;
            q.Conjugate(out result);
            return result;
        }
        
        public static void Conjugate(ref rQuaternion q, out rQuaternion result)
        {
            q.Conjugate(out result);
        }
        
        public static rQuaternion Inverse(rQuaternion q)
        {
            rQuaternion result;
            q.Inverse(out result);
            return result;
        }
        
        public static void Inverse(ref rQuaternion q, out rQuaternion result)
        {
            q.Inverse(out result);
        }

        public static rQuaternion Slerp(rQuaternion q1, rQuaternion q2, float f)
        {
            rQuaternion result;
            q1.Slerp(ref q2, f, out result);
            return result;
        }
        
        public static void Slerp(ref rQuaternion q1, ref rQuaternion q2, float f, out rQuaternion result)
        {
            q1.Slerp(ref q2, f, out result);
        }
        
        public static rQuaternion Lerp(rQuaternion q1, rQuaternion q2, float f)
        {
            rQuaternion result;
            q1.Lerp(ref q2, f, out result);
            return result;
        }
        
        public static void Lerp(ref rQuaternion q1, ref rQuaternion q2, float f, out rQuaternion result)
        {
            q1.Lerp(ref q2, f, out result);
        }

        public static rQuaternion Log(rQuaternion q)
        {
            rQuaternion result;
            q.Log(out result);
            return result;
        }
        
        public static void Log(ref rQuaternion q, out rQuaternion result)
        {
            q.Log(out result);
        }
        
        public static rQuaternion Exp(rQuaternion q)
        {
            rQuaternion result;
            q.Exp(out result);
            return result;
        }
        
        public static void Exp(ref rQuaternion q, out rQuaternion result)
        {
            q.Exp(out result);
        }
        
        public static rQuaternion TurnTo(rQuaternion q1, rQuaternion q2, float angle)
        {
            rQuaternion result;
            q1.TurnTo(ref q2, angle, out result);
            return result;
        }
        
        public static void TurnTo(ref rQuaternion q1, ref rQuaternion q2, float angle, out rQuaternion result)
        {
            q1.TurnTo(ref q2, angle, out result);
        }
        
        public static float Angle(rQuaternion q1, rQuaternion q2)
        {
            return q1.Angle(ref q2);
        }
        
        public static float Angle(ref rQuaternion q1, ref rQuaternion q2)
        {
            return q1.Angle(ref q2);
        }

        public static rVector4 Transform(rQuaternion q, rVector4 v)
        {
            rVector4 result;
            q.Transform(ref v, out result);
            return result;
        }
        
        public static void Transform(ref rQuaternion q, ref rVector4 v, out rVector4 result)
        {
            q.Transform(ref v, out result);
        }

        public static rVector3 Transform(rQuaternion q, rVector3 v)
        {
            rVector3 result;
            q.Transform(ref v, out result);
            return result;
        }
        
        public static void Transform(ref rQuaternion q, ref rVector3 v, out rVector3 result)
        {
            q.Transform(ref v, out result);
        }
        
        public static rVector2 Transform(rQuaternion q, rVector2 v)
        {
            rVector2 result;
            q.Transform(ref v, out result);
            return result;
        }
        
        public static void Transform(ref rQuaternion q, ref rVector2 v, out rVector2 result)
        {
            q.Transform(ref v, out result);
        }

        public static rQuaternion Add(rQuaternion q1, rQuaternion q2)
        {
            rQuaternion result;
            q1.Add(ref q2, out result);
            return result;
        }
        
        public static void Add(ref rQuaternion q1, ref rQuaternion q2, out rQuaternion result)
        {
            q1.Add(ref q2, out result);
        }
        
        public static rQuaternion Subtract(rQuaternion q1, rQuaternion q2)
        {
            rQuaternion result;
            q1.Subtract(ref q2, out result);
            return result;
        }

        public static void Subtract(ref rQuaternion q1, ref rQuaternion q2, out rQuaternion result)
        {
            q1.Subtract(ref q2, out result);
        }

        public static rQuaternion Multiply(rQuaternion q1, rQuaternion q2)
        {
            rQuaternion result;
            q1.Multiply(ref q2, out result);
            return result;
        }

        public static void Multiply(ref rQuaternion q1, ref rQuaternion q2, out rQuaternion result)
        {
            q1.Multiply(ref q2, out result);
        }
       
        public static rQuaternion Multiply(rQuaternion q, float f)
        {
            rQuaternion result;
            q.Multiply(f, out result);
            return result;
        }
        
        public static void Multiply(ref rQuaternion q, float f, out rQuaternion result)
        {
            q.Multiply(f, out result);
        }
        
        public static rQuaternion Divide(rQuaternion q, float f)
        {
            rQuaternion result;
            q.Divide(f, out result);
            return result;
        }

        public static void Divide(ref rQuaternion q, float f, out rQuaternion result)
        {
            q.Divide(f, out result);
        }
        
        public static rQuaternion Negate(rQuaternion q)
        {
            rQuaternion result;
            q.Negate(out result);
            return result;
        }
        
        public static void Negate(ref rQuaternion q, out rQuaternion result)
        {
            q.Negate(out result);
        }

        /// <summary>
        /// Shared by every Euler builder: each angle is halved, and the cosines go to c and the
        /// sines to s, matched by component.
        /// </summary>
        private static void RotationVector(float x, float y, float z, out rVector3 c, out rVector3 s)
        {
            x *= 0.5f;
            y *= 0.5f;
            z *= 0.5f;

            c.X = (float)Math.Cos(x);
            c.Y = (float)Math.Cos(y);
            c.Z = (float)Math.Cos(z);
            s.X = (float)Math.Sin(x);
            s.Y = (float)Math.Sin(y);
            s.Z = (float)Math.Sin(z);
        }

        #endregion Public Static Methods

        #region Operators
        /// <summary>
        /// Same exact comparison as Equals(rQuaternion); != is its negation, so any NaN component
        /// makes != true.
        /// </summary>
        public static bool operator ==(rQuaternion q1, rQuaternion q2)
        {
            return (
                (q1.X == q2.X) &&
                (q1.Y == q2.Y) &&
                (q1.Z == q2.Z) &&
                (q1.W == q2.W)
            );
        }

        public static bool operator !=(rQuaternion q1, rQuaternion q2)
        {
            return (
                (q1.X != q2.X) ||
                (q1.Y != q2.Y) ||
                (q1.Z != q2.Z) ||
                (q1.W != q2.W)
            );
        }
        
        /// <summary>
        /// The arithmetic operators forward to the instance methods, so quaternion * is
        /// order-sensitive like Multiply.
        /// </summary>
        public static rQuaternion operator + (rQuaternion q1, rQuaternion q2)
        {
            rQuaternion result;
            q1.Add(ref q2, out result);
            return result;
        }
        
        public static rQuaternion operator - (rQuaternion q1, rQuaternion q2)
        {
            rQuaternion result;
            q1.Subtract(ref q2, out result);
            return result;
        }

        public static rQuaternion operator - (rQuaternion q)
        {
            rQuaternion result;
            q.Negate(out result);
            return result;
        }

        public static rQuaternion operator * (rQuaternion q1, rQuaternion q2)
        {
            rQuaternion result;
            q1.Multiply(ref q2, out result);
            return result;
        }
       
        public static rQuaternion operator * (rQuaternion q, float f)
        {
            rQuaternion result;
            q.Multiply(f, out result);
            return result;
        }
        
        /// <summary>
        /// Scalar multiplication commutes, so both operand orders share Multiply(float).
        /// </summary>
        public static rQuaternion operator * (float f, rQuaternion q)
        {
            rQuaternion result;
            q.Multiply(f, out result);
            return result;
        }
        
        public static rQuaternion operator / (rQuaternion q, float f)
        {
            rQuaternion result;
            q.Divide(f, out result);
            return result;
        }

        /// <summary>
        /// Same rotation as Transform(rVector3) with the terms reordered; the Obsolete attribute
        /// flags each use.
        /// </summary>
        [Obsolete]
        public static rVector3 operator *(rQuaternion q, rVector3 v)
        {
            float xx = q.Y * v.Z - q.Z * v.Y + q.W * v.X;
            float yy = q.Z * v.X - q.X * v.Z + q.W * v.Y;
            float zz = q.X * v.Y - q.Y * v.X + q.W * v.Z;

            float resultX = (q.Y * zz - q.Z * yy) * 2f + v.X;
            float resultY = (q.Z * xx - q.X * zz) * 2f + v.Y;
            float resultZ = (q.X * yy - q.Y * xx) * 2f + v.Z;

            return new rVector3(resultX, resultY, resultZ);
        }
        #endregion Operators
    }
}
