// Stand-in for ZenFulcrum Track (ZenFulcrum.Track): track pieces with a curve between their two ends, linked into chains.
using UnityEngine;

namespace ZenFulcrum.Track
{
    /// <summary>
    /// A position and a rotation. A zero quaternion is taken as no rotation.
    /// </summary>
    public class SimpleTransform
    {
        public Vector3 position;
        public Quaternion rotation;

        public SimpleTransform(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            bool zero = rotation.x == 0 && rotation.y == 0 && rotation.z == 0 && rotation.w == 0;
            this.rotation = zero ? Quaternion.identity : rotation;
        }

        public SimpleTransform(Vector3 position) : this(position, Quaternion.identity)
        {
        }

        public static SimpleTransform identity
        {
            get { return new SimpleTransform(Vector3.zero, Quaternion.identity); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 left
        {
            get { return rotation * Vector3.left; }
        }

        /// <summary>
        /// b in the transform's local space, taken to world space.
        /// </summary>
        public static SimpleTransform operator *(Transform a, SimpleTransform b)
        {
            return new SimpleTransform(a.TransformPoint(b.position), a.rotation * b.rotation);
        }

        public static bool operator ==(SimpleTransform a, SimpleTransform b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return ReferenceEquals(a, b);
            }
            return a.position == b.position && a.rotation == b.rotation;
        }

        public static bool operator !=(SimpleTransform a, SimpleTransform b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj as SimpleTransform;
        }

        public override int GetHashCode()
        {
            return position.GetHashCode();
        }
    }

    /// <summary>
    /// A cubic Bezier curve in the track's local space, from the origin heading +z to the track's
    /// end; each end's handle is its strength times a third of the distance between the ends.
    /// Fractions are the curve parameter, clamped to 0..1.
    /// </summary>
    public class TrackCurve
    {
        private const int Samples = 32;
        private Vector3 p0, p1, p2, p3;
        private Quaternion endRotation;
        internal float Length;

        internal TrackCurve(SimpleTransform end, float startStrength, float endStrength)
        {
            float handle = Vector3.Distance(Vector3.zero, end.position) / 3f;
            p0 = Vector3.zero;
            p1 = Vector3.forward * handle * startStrength;
            p2 = end.position - end.rotation * Vector3.forward * handle * endStrength;
            p3 = end.position;
            endRotation = end.rotation;
            for (int i = 0; i < Samples; i++)
            {
                Length += Vector3.Distance(Position((float)i / Samples), Position((float)(i + 1) / Samples));
            }
        }

        public SimpleTransform GetPointAt(float fraction)
        {
            float t = Mathf.Clamp01(fraction);
            float u = 1 - t;
            Vector3 tangent = 3 * u * u * (p1 - p0) + 6 * u * t * (p2 - p1) + 3 * t * t * (p3 - p2);
            Quaternion twist = Quaternion.Slerp(Quaternion.identity, endRotation, t);
            Quaternion rotation = tangent.sqrMagnitude < 1e-8f ? twist : Quaternion.LookRotation(tangent, twist * Vector3.up);
            return new SimpleTransform(Position(t), rotation);
        }

        /// <summary>
        /// The point at the fraction moved by offset, in the track's space.
        /// </summary>
        public SimpleTransform GetPointAt(float fraction, Vector3 offset)
        {
            SimpleTransform p = GetPointAt(fraction);
            return new SimpleTransform(p.position + offset, p.rotation);
        }

        /// <summary>
        /// The fraction of the curve's point nearest to a point in the track's space.
        /// </summary>
        public float GetFraction(Vector3 localPoint)
        {
            float best = 0;
            for (int i = 1; i <= Samples; i++)
            {
                if ((Position((float)i / Samples) - localPoint).sqrMagnitude < (Position(best) - localPoint).sqrMagnitude)
                {
                    best = (float)i / Samples;
                }
            }
            // Narrows the neighbourhood of the best sample down by thirds.
            float lo = Mathf.Max(0, best - 1f / Samples), hi = Mathf.Min(1, best + 1f / Samples);
            for (int i = 0; i < 24; i++)
            {
                float a = lo + (hi - lo) / 3, b = hi - (hi - lo) / 3;
                if ((Position(a) - localPoint).sqrMagnitude < (Position(b) - localPoint).sqrMagnitude)
                {
                    hi = b;
                }
                else
                {
                    lo = a;
                }
            }
            return (lo + hi) / 2;
        }

        private Vector3 Position(float t)
        {
            float u = 1 - t;
            return u * u * u * p0 + 3 * u * u * t * p1 + 3 * u * t * t * p2 + t * t * t * p3;
        }
    }

    /// <summary>
    /// A piece of track: it starts at its transform and ends at TrackEnd, in its own space. A
    /// MeshCollider on its object gets a flat strip along the curve.
    /// </summary>
    public class Track : MonoBehaviour
    {
        private const float HalfWidth = 1f;
        private const int StripSegments = 16;

        public Mesh railMesh;
        public Mesh tieMesh;
        public float curveStartStrength = 1;
        public float curveEndStrength = 1;
        public bool Dirty;
        public Track NextTrack;
        public Track PrevTrack;

        private SimpleTransform trackEnd = new SimpleTransform(new Vector3(0, 0, 10));
        private TrackCurve curve;
        private SimpleTransform curveEnd;
        private float curveStartStrengthUsed, curveEndStrengthUsed;
        // The curve that the collider's strip was built along.
        private TrackCurve stripCurve;

        /// <summary>
        /// The end in the track's own space.
        /// </summary>
        public SimpleTransform TrackEnd
        {
            get { return trackEnd; }
            set { trackEnd = value; }
        }

        /// <summary>
        /// The start in world space; setting it moves the track and keeps its end where it was.
        /// </summary>
        public SimpleTransform TrackAbsoluteStart
        {
            get { return new SimpleTransform(transform.position, transform.rotation); }
            set
            {
                SimpleTransform end = TrackAbsoluteEnd;
                transform.position = value.position;
                transform.rotation = value.rotation;
                TrackAbsoluteEnd = end;
            }
        }

        /// <summary>
        /// The end in world space.
        /// </summary>
        public SimpleTransform TrackAbsoluteEnd
        {
            get { return transform * trackEnd; }
            set { TrackEnd = new SimpleTransform(transform.InverseTransformPoint(value.position), Quaternion.Inverse(transform.rotation) * value.rotation); }
        }

        public TrackCurve Curve
        {
            get
            {
                if (curve == null || !ReferenceEquals(curveEnd, trackEnd) || curveStartStrengthUsed != curveStartStrength || curveEndStrengthUsed != curveEndStrength)
                {
                    curve = new TrackCurve(trackEnd, curveStartStrength, curveEndStrength);
                    curveEnd = trackEnd;
                    curveStartStrengthUsed = curveStartStrength;
                    curveEndStrengthUsed = curveEndStrength;
                }
                return curve;
            }
        }

        /// <summary>
        /// The middle of the curve, in world space.
        /// </summary>
        public Vector3 Centeroid
        {
            get { return (transform * Curve.GetPointAt(0.5f)).position; }
        }

        public MeshCollider MeshCollider
        {
            get { return GetComponent<MeshCollider>(); }
        }

        public Renderer Renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        /// <summary>
        /// The curve's point nearest to a point, both in the track's space.
        /// </summary>
        public SimpleTransform NearestPoint(Vector3 localPoint)
        {
            return Curve.GetPointAt(Curve.GetFraction(localPoint));
        }

        /// <summary>
        /// The curve's point nearest to a point, both in world space.
        /// </summary>
        public SimpleTransform NearestPointAbsolute(Vector3 worldPoint)
        {
            return transform * NearestPoint(transform.InverseTransformPoint(worldPoint));
        }

        /// <summary>
        /// Brings the collider's strip up to the current curve (a new one whenever the end or the
        /// strengths change), or rebuilds it when Dirty.
        /// </summary>
        public void Update()
        {
            TrackCurve c = Curve;
            if (!Dirty && ReferenceEquals(c, stripCurve))
            {
                return;
            }
            Dirty = false;
            stripCurve = c;
            MeshCollider meshCollider = MeshCollider;
            if (meshCollider == null)
            {
                return;
            }
            Vector3[] vertices = new Vector3[(StripSegments + 1) * 2];
            int[] triangles = new int[StripSegments * 6];
            for (int i = 0; i <= StripSegments; i++)
            {
                SimpleTransform p = c.GetPointAt((float)i / StripSegments);
                vertices[i * 2] = p.position + p.left * HalfWidth;
                vertices[i * 2 + 1] = p.position + p.right * HalfWidth;
                if (i < StripSegments)
                {
                    int v = i * 2;
                    int[] quad = { v, v + 2, v + 1, v + 1, v + 2, v + 3 };
                    quad.CopyTo(triangles, i * 6);
                }
            }
            Mesh mesh = new Mesh();
            mesh.vertices = vertices;
            mesh.triangles = triangles;
            mesh.RecalculateBounds();
            meshCollider.sharedMesh = mesh;
        }
    }
}
