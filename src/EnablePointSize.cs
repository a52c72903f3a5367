/*
 * Declares OpenGL point-size and point-sprite constants and a null library path.
 */
using UnityEngine;

public class EnablePointSize : MonoBehaviour {
    const uint GL_VERTEX_PROGRAM_POINT_SIZE = 0x8642;
    const uint GL_POINT_SPRITE = 0x8861;

    const string LibGLPath = null;
}
