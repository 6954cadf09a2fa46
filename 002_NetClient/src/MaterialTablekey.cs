/*
 * Builds a dictionary key from a shader and texture pair, typically taken from a Material.
 * Equality is by object identity rather than value, so two distinct but identical textures give
 * different keys. The nested Comparer supplies this identity test and a matching hash, and is
 * shared through a lazily created single instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public struct MaterialTableKey
{
    public Shader shader;
    public Texture texture;

    public class Comparer : IEqualityComparer<MaterialTableKey>
    {
        static Comparer instance_;
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static Comparer instance
        {
            get
            {
                if (instance_ == null)
                    instance_ = new Comparer();
                return instance_;
            }
        }
        public bool Equals(MaterialTableKey _lhs, MaterialTableKey _rhs)
        {
            // ReferenceEquals compares identity only, so Unity's overloaded == is bypassed and a
            // destroyed texture still matches itself.
            return object.ReferenceEquals(_lhs.shader, _rhs.shader) && object.ReferenceEquals(_lhs.texture, _rhs.texture);
        }
        public int GetHashCode(MaterialTableKey _obj)
        {
            var shaderHashCode = _obj.shader != null ? _obj.shader.GetHashCode() : 0;
            // Multiplying the texture hash keeps a pair that has the same hash for shader and
            // texture from collapsing to zero under XOR; a null shader or texture contributes 0.
            var textureHashCode = _obj.texture != null ? _obj.texture.GetHashCode() * 1313 : 0;
            return shaderHashCode ^ textureHashCode;
        }
    }

    public MaterialTableKey(Shader _shader, Texture _texture)
    {
        shader = _shader;
        texture = _texture;
    }

    /// <summary>
    /// Reads shader and mainTexture, so _material must not be null.
    /// </summary>
    public MaterialTableKey(Material _material)
        : this(_material.shader, _material.mainTexture)
    {
    }
}
