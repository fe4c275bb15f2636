#!/usr/bin/env python3
"""Writes Content/cube.xnb (a lit 2x2x2 cube Model) and Content/Block.xnb (a SpriteFont whose every
character is a 6x10 white block in an 8x12 cell), in the layouts of shared/notes/CONTENT.md."""
import os
import struct

HERE = os.path.dirname(os.path.abspath(__file__))
NS = "Microsoft.Xna.Framework.Content."


def s(text):  # .NET BinaryWriter string (lengths here are under 128)
    return bytes([len(text)]) + text.encode()


def xnb(readers, shared, body):
    head = bytes([len(readers)]) + b"".join(s(NS + r) + struct.pack("<i", 0) for r in readers) + bytes([shared])
    data = head + body
    return b"XNBd\x05\x00" + struct.pack("<I", 10 + len(data)) + data


def cube():
    verts, idx = b"", []
    for n in [(1, 0, 0), (-1, 0, 0), (0, 1, 0), (0, -1, 0), (0, 0, 1), (0, 0, -1)]:
        u = (n[1], n[2], n[0]) if n[0] == 0 else (0, n[0], 0)
        v = [n[1] * u[2] - n[2] * u[1], n[2] * u[0] - n[0] * u[2], n[0] * u[1] - n[1] * u[0]]  # n x u
        base = len(verts) // 24
        for a, b in [(-1, -1), (1, -1), (1, 1), (-1, 1)]:  # counter-clockwise seen from outside
            verts += struct.pack("<6f", *[n[i] + a * u[i] + b * v[i] for i in range(3)], *n)
        idx += [base, base + 2, base + 1, base, base + 3, base + 2]  # XNA front faces are clockwise
    bone = b"\x02" + s("Root") + struct.pack("<16f", *[float(i % 5 == 0) for i in range(16)])
    body = (b"\x01" + struct.pack("<I", 1) + bone + b"\x00" + struct.pack("<I", 0) + struct.pack("<i", 1)
            + b"\x02" + s("Cube") + b"\x01" + struct.pack("<4f", 0, 0, 0, 3 ** 0.5) + b"\x00"
            + struct.pack("<i4i", 1, 0, 24, 0, 12) + b"\x00\x01\x02\x03" + b"\x01\x00"
            + b"\x03" + struct.pack("<6I", 24, 2, 0, 2, 0, 0) + struct.pack("<4I", 12, 2, 3, 0) + struct.pack("<I", 24) + verts
            + b"\x05\x01" + struct.pack("<i", 72) + struct.pack("<36H", *idx)
            + b"\x06" + s("") + struct.pack("<9f", 0.9, 0.45, 0.2, 0, 0, 0, 0.3, 0.3, 0.3) + struct.pack("<ff", 16, 1) + b"\x00")
    return xnb(["ModelReader", "StringReader", "VertexBufferReader", "VertexDeclarationReader",
                "IndexBufferReader", "BasicEffectReader"], 3, body)


def font():
    chars = [chr(c) for c in range(32, 127)]
    n = len(chars)
    texture = b"\x02" + struct.pack("<5i", 0, 6, 10, 1, 6 * 10 * 4) + b"\xff" * (6 * 10 * 4)
    body = (b"\x01" + texture
            + b"\x03" + struct.pack("<i", n) + struct.pack("<4i", 0, 0, 6, 10) * n
            + b"\x03" + struct.pack("<i", n) + struct.pack("<4i", 0, 1, 8, 12) * n
            + b"\x05" + struct.pack("<i", n) + "".join(chars).encode()
            + struct.pack("<if", 12, 0)
            + b"\x07" + struct.pack("<i", n) + struct.pack("<3f", 1, 6, 1) * n
            + b"\x01?")
    return xnb(["SpriteFontReader", "Texture2DReader",
                "ListReader`1[[Microsoft.Xna.Framework.Rectangle, Microsoft.Xna.Framework]]", "RectangleReader",
                "ListReader`1[[System.Char, mscorlib]]", "CharReader",
                "ListReader`1[[Microsoft.Xna.Framework.Vector3, Microsoft.Xna.Framework]]", "Vector3Reader"], 0, body)


for name, data in [("cube.xnb", cube()), ("Block.xnb", font())]:
    with open(os.path.join(HERE, "Content", name), "wb") as f:
        f.write(data)
