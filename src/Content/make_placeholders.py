#!/usr/bin/env python3
"""Writes the placeholder content no tool on these machines can make (run: python3 make_placeholders.py).

- Art/*.png: every Art/ source that Content.mgcb builds, from its name WxH_RRGGBBAA[_fw-x-y-w-h]: a
  WxH image of that colour or, with the box, only x,y,w,h of each fw-wide frame filled.
- HUD/scorebackground.xnb: a white 4x4 texture. The game also loads HUD/ScoreBackground, and MSBuild
  drops one of two files whose paths differ only in case from the content output, so this one is
  copied by the project file from here.
- Effects/*.xnb: MonoGame's compiled form of an OpenGL MGFX effect whose pixel shader draws the
  sprite as it is (texture times vertex colour) and that declares the parameters the game sets.
- Audio/: XACT settings (categories SFX and Music), wave banks and sound banks (MonoGame's
  AudioEngine, WaveBank and SoundBank formats) with every cue the game plays, each 0.1 s of silence.
"""
import os, re, struct, zlib

DIR = os.path.dirname(os.path.abspath(__file__))
p8, p16, p32 = [(lambda f: lambda *v: struct.pack('<%d%s' % (len(v), f), *v))(f) for f in 'BHi']


def write(path, data):
    os.makedirs(os.path.dirname(os.path.join(DIR, path)), exist_ok=True)
    with open(os.path.join(DIR, path), 'wb') as f:
        f.write(data)


def png(w, h, rgba, box):
    fw, bx, by, bw, bh = box or (w, 0, 0, w, h)
    full = b'\0' + b''.join(rgba if bx <= x % fw < bx + bw else bytes(4) for x in range(w))
    empty = b'\0' + bytes(4 * w)
    raw = b''.join(full if by <= y < by + bh else empty for y in range(h))
    chunk = lambda t, d: struct.pack('>I', len(d)) + t + d + struct.pack('>I', zlib.crc32(t + d))
    return (b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', struct.pack('>IIBBBBB', w, h, 8, 6, 0, 0, 0))
            + chunk(b'IDAT', zlib.compress(raw, 9)) + chunk(b'IEND', b''))


def xnb(reader, data):  # XNB container: Windows/DesktopGL 'd', version 5, uncompressed; one reader, no shared resources
    data = p8(1) + string('Microsoft.Xna.Framework.Content.%s, MonoGame.Framework' % reader) + p32(0) + p8(0, 1) + data
    return b'XNBd' + p8(5, 0) + p32(10 + len(data)) + data


def string(s):  # .NET BinaryReader.ReadString: 7-bit length (all ours are under 128), UTF-8
    return p8(len(s)) + s.encode()


PIXEL_SHADER = '''#ifdef GL_ES
precision mediump float;
precision mediump int;
#endif
uniform sampler2D ps_s0;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;
void main()
{
	gl_FragColor = texture2D(ps_s0, vTexCoord0.xy) * vFrontColor;
}
'''


def effect(params):
    """params: (name, EffectParameterType 1 bool or 3 float, initial value). The pass has only a
    pixel shader, so SpriteBatch's own vertex shader stays bound."""
    shader = (p8(0) + p32(len(PIXEL_SHADER)) + PIXEL_SHADER.encode()  # pixel stage, GLSL
              + p8(1, 0, 0, 0, 0) + string('ps_s0') + p8(len(params))  # 1 sampler: 2D, slots 0, texture param
              + p8(0, 0))  # no constant buffers, no attributes
    body = p32(0, 1) + shader + p32(len(params) + 1)  # no constant buffers, 1 shader, parameters
    for name, kind, value in params:  # scalar class, no annotations, 1x1, no elements or members
        body += p8(0, kind) + string(name) + string('') + p32(0) + p8(1, 1) + p32(0, 0) + struct.pack('<f', value)
    body += p8(3, 7) + string('Texture') + string('') + p32(0) + p8(0, 0) + p32(0, 0)  # object, Texture2D
    body += p32(1) + string('Technique1') + p32(0, 1) + string('Pass1') + p32(0, -1, 0) + p8(0, 0, 0)
    mgfx = b'MGFX' + p8(10, 0) + struct.pack('<I', zlib.crc32(body)) + body + b'MGFX'  # version 10, OpenGL
    return xnb('EffectReader', p32(len(mgfx)) + mgfx)


CATEGORIES = ['SFX', 'Music']
BANKS = {  # bank: (category, cues)
    'SFX': (0, 'asteriodexplosion brickbreak cancel centroiddeath dingloidjump equip explosion gruboiddeath '
               'hurt jump megatroiddeath megatroidjump menudown menuup pause pistolreload pistolshot '
               'playerdeath rocketshot select shard shotgunshot stingoidjump throw uzishot'.split()),
    'Music': (1, 'music_0 music_1 music_2 music_3 music_4 titlemusic intromusic endlevel endcredits'.split()),
}
VOLUME_0DB = 0xB4  # XACT's volume byte for 0 dB


def xgs():
    cats = b''.join(p8(255) + p16(0, 0) + p8(0) + p16(0) + p8(VOLUME_0DB, 2) for _ in CATEGORIES)  # no limit, public
    names = b''.join(c.encode() + b'\0' for c in CATEGORIES)
    head = (b'XGSF' + p16(45, 42, 0) + p32(0, 0) + p8(1) + p16(len(CATEGORIES), 0, 0, 0, 0, 0, 0)
            + p32(77, 0, 0, 0, 0, 0, 77 + len(cats), 0, 0, 0, 0))  # categories, their names; no variables, RPC, DSP
    return head + cats + names


def xsb(bank, category, cues):
    n, names = len(cues), b''.join(c.encode() + b'\0' for c in cues)
    cues_at = 74 + 64
    names_at = cues_at + 5 * n
    sounds_at = names_at + len(names)
    head = (b'SDBK' + p16(46, 43, 0) + p32(0, 0) + p8(1) + p16(n, 0, 0xFFFF, n) + p8(1) + p16(n, len(names), 0)
            + p32(cues_at, -1, names_at, -1, -1, -1, 74, -1, -1, sounds_at))  # simple cues only
    cue_table = b''.join(p8(0) + p32(sounds_at + 12 * i) for i in range(n))
    # simple sound: flags, category, volume, pitch, priority, entry length, track, wave bank 0
    sounds = b''.join(p8(0) + p16(category) + p8(VOLUME_0DB) + p16(0) + p8(0) + p16(12, i) + p8(0) for i in range(n))
    return head + bank.encode().ljust(64, b'\0') + cue_table + names + sounds


def xwb(bank, count, rate=22050, samples=2205):
    wave = bytes(2 * samples)  # 16-bit mono silence
    fmt = (0 | 1 << 2 | rate << 5 | 2 << 23 | 1 << 31) - (1 << 32)  # PCM, 1 channel, block align 2, 16 bit
    meta_at, data_at = 52 + 96, 52 + 96 + 24 * count
    head = b'WBND' + p32(46, 44, 52, 96, meta_at, 24 * count, 0, 0, 0, 0, data_at, len(wave))
    data = p32(0, count) + bank.encode().ljust(64, b'\0') + p32(24, 64, 4, 0) + bytes(8)  # in memory, build time 0
    entries = p32(samples << 4, fmt, 0, len(wave), 0, 0) * count  # all play the one wave
    return head + data + entries + wave


if __name__ == '__main__':
    with open(os.path.join(DIR, 'Content.mgcb')) as f:
        art = set(re.findall(r'^/build:(Art/(\d+)x(\d+)_(\w{8})(?:_(\d+)-(\d+)-(\d+)-(\d+)-(\d+))?\.png)', f.read(), re.M))
    for path, w, h, rgba, *box in art:
        write(path, png(int(w), int(h), bytes.fromhex(rgba), box[0] and tuple(map(int, box))))
    write('HUD/scorebackground.xnb', xnb('Texture2DReader', p32(0, 4, 4, 1, 64) + b'\xff' * 64))  # Color, 1 level
    for name, params in [('HUDfade', [('titlescreen', 1, 0)]), ('campaignscreeneffect', [('transitionalpha', 3, 1)]),
                         ('DeathScreenEffect', [('transitionalpha', 3, 1)]),
                         ('woodslighting', []), ('citylighting', []), ('craterlighting', [])]:
        write('Effects/%s.xnb' % name, effect(params))
    write('Audio/Centroid.xgs', xgs())
    for bank, (category, cues) in BANKS.items():
        write('Audio/%s.xwb' % bank, xwb(bank, len(cues)))
        write('Audio/%sBank.xsb' % bank, xsb(bank, category, cues))
    print('%d textures, 6 effects, %d cues' % (len(art), sum(len(c) for _, c in BANKS.values())))
