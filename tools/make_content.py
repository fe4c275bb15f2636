#!/usr/bin/env python3
"""Writes the blank placeholder content that Megaloptura/game.mind names (standard library only).

  textures  Content/<assetid>.png: one plain light fill the size of the sprite's sheet
            (frameswide*framewidth + xoffset by frameshigh*frameheight + yoffset), and the
            engine's logo Content/NeuronLogo.png (550x175). MonoGame loads <name>.png when
            <name>.xnb is missing.
  audio     Content/Audio/cortex.xgs with the categories "Default" and "Music"; for each sound id
            Content/Audio/<id>.xwb (bank "<id>", one silent 10 ms wave) and <id>.xsb holding the
            cues in CUES below, all in "Default".
  songs     for each audio zone track, Content/<track>.xnb naming the silent Ogg Vorbis
            Content/<track>.ogg beside it.

Run: python3 tools/make_content.py
"""
import os
import struct
import zlib
import xml.etree.ElementTree as ET

GAME = os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "Megaloptura")
CONTENT = os.path.join(GAME, "Content")

# Cue names (exact case) that the brains play from each sound id's bank, via PlayCue or GetCue.
CUES = {
    "soundchange": ["SoundChange"], "menuselectchange": ["MenuSelectChange"], "menuactivation": ["MenuActivation"],
    "buyonlineselection": ["BuyOnlineSelection"], "playagainselection": ["PlayAgainSelection", "playagainselection"],
    "pusherpushing": ["PusherPushing"], "pusherretracting": ["PusherRetracting"], "pusherparking": ["PusherParking"],
    "crippledpusher": ["CrippledPusher"], "crippledpusherpushing": ["CrippledPusherPushing"],
    "gun_fire": ["Gun_Fire"], "pusherhit": ["PusherHit"],
    "beetlestep1": ["BeetleStep1"], "beetlechirp": ["BeetleChirp"], "bug_explosion": ["Bug_Explosion"],
    "megabugstep1": ["MegaBugStep1", "MegaBugStep"], "megabughiss": ["MegaBugHiss"],
    "grubwormwalk": ["GrubWormWalk"], "grubwormknockback": ["GrubWormKnockback"], "egghatch": ["EggHatch"],
    "beetlescreaming": ["BeetleScreaming"], "beetlesquish": ["BeetleSquish"], "megabugdies": ["MegaBugDies"],
    "grubwormdeath": ["GrubWormDeath"], "pigbugdeath": ["PigBugDeath"], "bulletstrike": ["BulletStrike"],
    "boom": ["Boom"], "explosion": ["Explosion"], "nuke": ["Nuke"],
    "nukephrase1": ["NukePhrase1"], "nukephrase2": ["NukePhrase2"], "nukephrase3": ["NukePhrase3"],
    "nukephrase4": ["NukePhrase4"], "waveon": ["WaveOn"], "wavewhooshoff": ["WaveWhooshOff"],
    "getready": ["GetReady"], "bonusbeep": ["BonusBeep"], "gameover": ["GameOver"], "youlose": ["YouLose"],
    "crippled": ["Crippled"], "speedup": ["SpeedUp"], "sloweddown": ["SlowedDown"], "extralife": ["ExtraLife"],
    "locknload": ["LockNLoad"], "gottanuke": ["GottaNuke"], "double": ["Double"],
    "powerup_pop": ["Powerup_Pop"], "powerupactivated": ["PowerUpActivated"],
}


def write(path, data):
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with open(path, "wb") as f:
        f.write(data)


def png(w, h, rgb):
    chunk = lambda t, d: struct.pack(">I", len(d)) + t + d + struct.pack(">I", zlib.crc32(t + d))
    pixels = zlib.compress((b"\0" + bytes(rgb) * w) * h, 9)
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", w, h, 8, 2, 0, 0, 0))
            + chunk(b"IDAT", pixels) + chunk(b"IEND", b""))


def colour(name):  # a light colour per asset; green stays high, so it is never magenta
    h = zlib.crc32(name.encode())
    return (150 + h % 100, 190 + (h >> 8) % 60, 150 + (h >> 16) % 100)


# ---- XACT (layouts in shared/notes/CONTENT.md) ----
def xgs(categories):
    names = b"".join(c.encode() + b"\0" for c in categories)
    cats_at, names_at = 77, 77 + 10 * len(categories)
    head = (b"XGSF" + struct.pack("<HHHIIBHHHHHHHII", 46, 42, 0, 0, 0, 1, len(categories), 0, 0, 0, 0, 0, 0,
                                  cats_at, names_at)
            + struct.pack("<4I", 0, 0, 0, 0) + struct.pack("<5I", names_at, names_at + len(names), 0, 0, 0))
    music = lambda c: 3 if c == "Music" else 2  # visibility: public (+ background music)
    recs = b"".join(struct.pack("<BHHBHBB", 0xFF, 0, 0, 0, 0xFFFF, 0xB4, music(c)) for c in categories)
    return head + recs + names


def xwb(bank, seconds=0.01, rate=22050):
    pcm = bytes(2 * int(rate * seconds))
    fmt = 0 | (1 << 2) | (rate << 5) | (2 << 23) | (1 << 31)  # PCM, mono, block align 2, 16-bit
    segs = [(52, 84), (136, 24), (0, 0), (0, 0), (160, len(pcm))]
    head = b"WBND" + struct.pack("<ii", 46, 44) + b"".join(struct.pack("<ii", o, n) for o, n in segs)
    data = struct.pack("<ii", 0, 1) + bank.encode().ljust(64, b"\0") + struct.pack("<iii", 24, 0, 4)
    meta = struct.pack("<IIiiii", (len(pcm) // 2) << 4, fmt, 0, len(pcm), 0, 0)
    return head + data + meta + pcm


def xsb(bank, cues):
    names = b"".join(c.encode() + b"\0" for c in cues)
    names_at = 74 + 64
    cues_at = names_at + len(names)
    sound_at = cues_at + 5 * len(cues)
    head = (b"SDBK" + struct.pack("<HHHIIBHHHHBHHH", 43, 43, 0, 0, 0, 1, len(cues), 0, 0, len(cues), 1, 1, len(names), 0)
            + struct.pack("<9I", cues_at, 0xFFFFFFFF, names_at, 0xFFFFFFFF, 0xFFFFFFFF, 0xFFFFFFFF, 74, 0xFFFFFFFF,
                          0xFFFFFFFF) + struct.pack("<I", sound_at))
    simple = b"".join(struct.pack("<BI", 4, sound_at) for _ in cues)
    sound = struct.pack("<BHBhBHHB", 0, 0, 0xB4, 0, 0, 12, 0, 0)  # category 0 = Default, track 0, bank 0
    return head + bank.encode().ljust(64, b"\0") + names + simple + sound


# ---- Silent Ogg Vorbis and the Song .xnb that names it ----
CRC = []
for i in range(256):
    c = i << 24
    for _ in range(8):
        c = ((c << 1) ^ 0x04C11DB7 if c & 0x80000000 else c << 1) & 0xFFFFFFFF
    CRC.append(c)


def ogg_page(packets, flags, granule, seq):
    lacing = b"".join(bytes([255] * (len(p) // 255) + [len(p) % 255]) for p in packets)
    page = b"OggS" + struct.pack("<BBqIIIB", 0, flags, granule, 1, seq, 0, len(lacing)) + lacing + b"".join(packets)
    crc = 0
    for b in page:
        crc = ((crc << 8) & 0xFFFFFFFF) ^ CRC[((crc >> 24) ^ b) & 0xFF]
    return page[:22] + struct.pack("<I", crc) + page[26:]


def silent_ogg(seconds=1, rate=22050):
    ident = b"\x01vorbis" + struct.pack("<IBIiiiBB", 0, 1, rate, 0, 0, 0, 0xBB, 1)  # mono, blocks 2048/2048
    comment = b"\x03vorbis" + struct.pack("<II", 0, 0) + b"\x01"
    bits, n = 0, 0
    # setup: 1 codebook (1 dim, 2 entries of length 1), time 0, floor 1 with no partitions,
    # residue 0 covering nothing, 1 mapping, 1 short-block mode, framing bit.
    for value, width in [(0, 8), (0x564342, 24), (1, 16), (2, 24), (0, 1), (0, 1), (0, 5), (0, 5), (0, 4),
                         (0, 6), (0, 16), (0, 6), (1, 16), (0, 5), (0, 2), (10, 4),
                         (0, 6), (0, 16), (0, 24), (0, 24), (0, 24), (0, 6), (0, 8), (0, 3), (0, 1),
                         (0, 6), (0, 16), (0, 1), (0, 1), (0, 2), (0, 8), (0, 8), (0, 8),
                         (0, 6), (0, 1), (0, 16), (0, 16), (0, 8), (1, 1)]:
        bits |= value << n
        n += width
    setup = b"\x05vorbis" + bits.to_bytes((n + 7) // 8, "little")
    samples = seconds * rate
    audio = [b"\0"] * (samples // 1024 + 2)  # each 2048 block after the first gives 1024 samples
    return (ogg_page([ident], 2, 0, 0) + ogg_page([comment, setup], 0, 0, 1)
            + ogg_page(audio, 4, samples, 2))


def song_xnb(ogg_name, ms):
    s = lambda text: bytes([len(text)]) + text.encode()
    readers = ["Microsoft.Xna.Framework.Content.SongReader", "Microsoft.Xna.Framework.Content.Int32Reader"]
    body = (bytes([len(readers)]) + b"".join(s(r) + struct.pack("<i", 0) for r in readers)
            + b"\x00\x01" + s(ogg_name) + b"\x02" + struct.pack("<i", ms))
    return b"XNBd\x05\x00" + struct.pack("<I", 10 + len(body)) + body


def main():
    mind = ET.parse(os.path.join(GAME, "game.mind")).getroot()
    text = lambda node, tag: node.find(tag).text.strip()
    textures, sounds, tracks = {"NeuronLogo": (550, 175)}, set(), set()
    for sprite in mind.iter("sprite"):
        fw, fh = int(text(sprite, "framewidth")), int(text(sprite, "frameheight"))
        wide, high = int(text(sprite, "frameswide")), int(text(sprite, "frameshigh"))
        for asset in sprite.findall("asset"):
            size = (wide * fw + int(text(asset, "xoffset")), high * fh + int(text(asset, "yoffset")))
            textures[text(asset, "assetid").lower().replace("\\", "/")] = size
        sounds.update(text(s, "soundid").lower() for s in sprite.findall("sound"))
    tracks.update(text(z, "track").lower() for z in mind.iter("audiozone"))

    for name, (w, h) in sorted(textures.items()):
        write(os.path.join(CONTENT, name + ".png"), png(w, h, colour(name)))
    write(os.path.join(CONTENT, "Audio", "cortex.xgs"), xgs(["Default", "Music"]))
    for sid in sorted(sounds):
        write(os.path.join(CONTENT, "Audio", sid + ".xwb"), xwb(sid))
        write(os.path.join(CONTENT, "Audio", sid + ".xsb"), xsb(sid, CUES[sid]))
    ogg = silent_ogg()
    for track in sorted(tracks):
        write(os.path.join(CONTENT, track + ".ogg"), ogg)
        write(os.path.join(CONTENT, track + ".xnb"), song_xnb(track + ".ogg", 1000))
    print(f"{len(textures)} textures, {len(sounds)} sound banks, {len(tracks)} songs in {os.path.normpath(CONTENT)}")


if __name__ == "__main__":
    main()
