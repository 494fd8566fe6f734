/*
 * Complex numbers with public real part x and imaginary part y, an implicit conversion from
 * double, exact componentwise equality and the four arithmetic operators. Division scales by the
 * ratio of the divisor's smaller component to its larger one instead of forming the sum of
 * squares.
 */
namespace Ixmebex.Filters.AP {

    public struct Complex {
        public double x; // real part
        public double y; // imaginary part

        public Complex(double _x) {
            x = _x;
            y = 0;
        }

        public Complex(double _x, double _y) {
            x = _x;
            y = _y;
        }

        public static implicit operator Complex(double _x) {
            return new Complex(_x);
        }

        /// <summary>
        /// Compares both parts exactly, so values that differ only by rounding are unequal, and a
        /// NaN part makes a value unequal to itself.
        /// </summary>
        public static bool operator ==(Complex lhs, Complex rhs) {
            return lhs.x == rhs.x && lhs.y == rhs.y;
        }

        public static bool operator !=(Complex lhs, Complex rhs) {
            return lhs.x != rhs.x || lhs.y != rhs.y;
        }

        public override bool Equals(object o) {
            if (o == null || !(o is Complex))
                return false;
            Complex c = (Complex)o;
            return x == c.x && y == c.y;
        }

        /// <summary>
        /// Returns 1 for every value, so in hashed collections only Equals tells values apart.
        /// </summary>
        public override int GetHashCode() {
            return 1;
        }

        public static Complex operator +(Complex lhs) {
            return lhs;
        }

        public static Complex operator -(Complex lhs) {
            return new Complex(-lhs.x, -lhs.y);
        }

        public static Complex operator +(Complex lhs, Complex rhs) {
            return new Complex(lhs.x + rhs.x, lhs.y + rhs.y);
        }

        public static Complex operator -(Complex lhs, Complex rhs) {
            return new Complex(lhs.x - rhs.x, lhs.y - rhs.y);
        }

        public static Complex operator *(Complex lhs, Complex rhs) {
            return new Complex(lhs.x * rhs.x - lhs.y * rhs.y, lhs.x * rhs.y + lhs.y * rhs.x);
        }

        /// <summary>
        /// Example: for (1 + 2i)/(3 + 4i), |4| is not below |3|, so e = 0.75 and f = 4 + 3·0.75 =
        /// 6.25, giving (2 + 0.75)/6.25 = 0.44 and (-1 + 1.5)/6.25 = 0.08.
        /// </summary>
        public static Complex operator /(Complex lhs, Complex rhs) {
            Complex result;
            double e, f;

            if (System.Math.Abs(rhs.y) < System.Math.Abs(rhs.x)) {
                e = rhs.y / rhs.x;
                f = rhs.x + rhs.y * e;
                result.x = (lhs.x + lhs.y * e) / f;
                result.y = (lhs.y - lhs.x * e) / f;
            } else {
                e = rhs.x / rhs.y;
                f = rhs.y + rhs.x * e;
                result.x = (lhs.y + lhs.x * e) / f;
                result.y = (-lhs.x + lhs.y * e) / f;
            }

            return result;
        }
    }
}
