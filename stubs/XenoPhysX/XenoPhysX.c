/*
 * Stand-in for the native XenoPhysX library (XenoPhysX.dll, a wrapper round a physics engine
 * that can't be had here). Built as libXenoPhysX.so, which Mono finds for [DllImport("XenoPhysX.dll")].
 * Only the entry points the project calls are here. It keeps the shapes and actors it is given and
 * answers RayCast by intersecting the ray with them (a mesh's triangles, a box's faces), the nearest
 * hit within the distance. It simulates nothing.
 */
#include <stdlib.h>
#include <string.h>
#include <math.h>

typedef struct Shape {
	int isMesh;
	float half[3], offset[3];         /* box: half edges and centre in the actor's space */
	float *verts; int *indices;       /* mesh: copies of the caller's buffers */
	int indexCount;
} Shape;

typedef struct Actor {
	Shape *shape;
	float pos[3], rot[3][3];          /* world = local * rot + pos (row vectors) */
	struct Actor *next;
} Actor;

static Actor *actors = NULL;

int InitXP(void)
{
	return 1;
}

void *ShapeCube(float x, float y, float z, float ox, float oy, float oz, int isStatic)
{
	Shape *s = calloc(1, sizeof(Shape));
	s->half[0] = x / 2; s->half[1] = y / 2; s->half[2] = z / 2;
	s->offset[0] = ox; s->offset[1] = oy; s->offset[2] = oz;
	return s;
}

void *ShapeMesh(const float *vertices, const int *indices, int vertexCount, int indexCount)
{
	Shape *s = calloc(1, sizeof(Shape));
	s->isMesh = 1;
	s->verts = malloc(sizeof(float) * 3 * (vertexCount + 1));
	s->indices = malloc(sizeof(int) * (indexCount + 1));
	memcpy(s->verts, vertices, sizeof(float) * 3 * vertexCount);
	memcpy(s->indices, indices, sizeof(int) * indexCount);
	s->indexCount = indexCount;
	return s;
}

void *ActorWithCollider(Shape *col, int isStatic, float px, float py, float pz,
	float m11, float m12, float m13, float m21, float m22, float m23, float m31, float m32, float m33)
{
	Actor *a = calloc(1, sizeof(Actor));
	float m[3][3] = { { m11, m12, m13 }, { m21, m22, m23 }, { m31, m32, m33 } };
	a->shape = col;
	a->pos[0] = px; a->pos[1] = py; a->pos[2] = pz;
	memcpy(a->rot, m, sizeof(m));
	a->next = actors;
	actors = a;
	return a;
}

static void sub(const float *a, const float *b, float *r) { r[0] = a[0] - b[0]; r[1] = a[1] - b[1]; r[2] = a[2] - b[2]; }
static float dot(const float *a, const float *b) { return a[0] * b[0] + a[1] * b[1] + a[2] * b[2]; }
static void cross(const float *a, const float *b, float *r)
{
	r[0] = a[1] * b[2] - a[2] * b[1];
	r[1] = a[2] * b[0] - a[0] * b[2];
	r[2] = a[0] * b[1] - a[1] * b[0];
}

/* Nearest hit of the ray o + t d (local space) with the shape, t in [0, best); writes the normal. */
static int hitShape(const Shape *s, const float *o, const float *d, float *best, float *n)
{
	int hit = 0;
	if (s->isMesh) {
		for (int i = 0; i + 2 < s->indexCount; i += 3) {
			const float *v0 = s->verts + 3 * s->indices[i];
			const float *v1 = s->verts + 3 * s->indices[i + 1];
			const float *v2 = s->verts + 3 * s->indices[i + 2];
			float e1[3], e2[3], p[3], q[3], tv[3];
			sub(v1, v0, e1); sub(v2, v0, e2);
			cross(d, e2, p);
			float det = dot(e1, p);
			if (fabsf(det) < 1e-12f)
				continue;
			sub(o, v0, tv);
			float u = dot(tv, p) / det;
			if (u < 0 || u > 1)
				continue;
			cross(tv, e1, q);
			float v = dot(d, q) / det;
			if (v < 0 || u + v > 1)
				continue;
			float t = dot(e2, q) / det;
			if (t >= 0 && t < *best) {
				*best = t;
				cross(e1, e2, n);
				hit = 1;
			}
		}
	} else {
		float tmin = 0, tmax = *best;
		int axis = -1;
		for (int k = 0; k < 3; k++) {
			float lo = s->offset[k] - s->half[k], hi = s->offset[k] + s->half[k];
			if (fabsf(d[k]) < 1e-12f) {
				if (o[k] < lo || o[k] > hi)
					return 0;
				continue;
			}
			float t1 = (lo - o[k]) / d[k], t2 = (hi - o[k]) / d[k];
			if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
			if (t1 > tmin) { tmin = t1; axis = k; }
			if (t2 < tmax) tmax = t2;
			if (tmin > tmax)
				return 0;
		}
		if (axis < 0 || tmin >= *best)
			return 0;      /* starts inside the box: no face is crossed */
		*best = tmin;
		n[0] = n[1] = n[2] = 0;
		n[axis] = 1;
		hit = 1;
	}
	/* The normal of the face that was hit, turned toward where the ray came from. */
	if (hit && dot(n, d) > 0) {
		n[0] = -n[0]; n[1] = -n[1]; n[2] = -n[2];
	}
	return hit;
}

void *RayCast(float *ox, float *oy, float *oz, float *dx, float *dy, float *dz, float *dis,
	float *hx, float *hy, float *hz, float *nx, float *ny, float *nz, int *hitBool)
{
	float o[3] = { *ox, *oy, *oz }, d[3] = { *dx, *dy, *dz };
	float len = sqrtf(dot(d, d));
	float best = *dis, normal[3] = { 0, 0, 0 };
	Actor *found = NULL;
	*hx = *hy = *hz = *nx = *ny = *nz = 0;
	*hitBool = 0;
	if (len == 0)
		return NULL;
	for (int k = 0; k < 3; k++)
		d[k] /= len;
	for (Actor *a = actors; a; a = a->next) {
		/* Into the actor's space: local = (world - pos) * transpose(rot). */
		float lo[3], ld[3], rel[3], n[3];
		sub(o, a->pos, rel);
		for (int i = 0; i < 3; i++) {
			lo[i] = dot(rel, a->rot[i]);
			ld[i] = dot(d, a->rot[i]);
		}
		if (hitShape(a->shape, lo, ld, &best, n)) {
			found = a;
			for (int j = 0; j < 3; j++)
				normal[j] = n[0] * a->rot[0][j] + n[1] * a->rot[1][j] + n[2] * a->rot[2][j];
		}
	}
	if (found) {
		float nl = sqrtf(dot(normal, normal));
		*hx = o[0] + d[0] * best; *hy = o[1] + d[1] * best; *hz = o[2] + d[2] * best;
		*nx = normal[0] / nl; *ny = normal[1] / nl; *nz = normal[2] / nl;
		*hitBool = 1;
	}
	return found;
}
