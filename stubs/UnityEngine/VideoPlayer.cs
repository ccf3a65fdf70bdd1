// Stand-in for Unity's video player. It decodes and draws nothing: Prepare() reads the clip's size
// from its track header (tkhd) and its length from its movie header (mvhd), and a clip "plays"
// until that length has passed.
using System;
using System.IO;
using static System.Buffers.Binary.BinaryPrimitives;

namespace UnityEngine.Video;

public enum VideoRenderMode { RenderTexture }

public class VideoPlayer : Component
{
    public delegate void EventHandler(VideoPlayer source);

    private float length;
    private float endTime = -1f;
    private bool prepared;

    public event EventHandler prepareCompleted;
    public bool playOnAwake { get; set; }
    public string url { get; set; }
    public VideoRenderMode renderMode { get; set; }
    public RenderTexture targetTexture { get; set; }
    public uint width { get; private set; }
    public uint height { get; private set; }
    public bool isPlaying => Time.time <= endTime;

    public void Prepare()
    {
        byte[] clip = File.ReadAllBytes(url);
        int movie = clip.AsSpan().IndexOf("mvhd"u8) + 4, track = clip.AsSpan().IndexOf("tkhd"u8) + 4;
        // Version 1 headers have 64-bit times.
        bool longTimes = clip[movie] == 1;
        uint timescale = ReadUInt32BigEndian(clip.AsSpan(movie + (longTimes ? 20 : 12)));
        ulong duration = longTimes ? ReadUInt64BigEndian(clip.AsSpan(movie + 24)) : ReadUInt32BigEndian(clip.AsSpan(movie + 16));
        length = (float)duration / timescale;
        // Width and height are 16.16 fixed point, after the matrix.
        int size = track + (clip[track] == 1 ? 88 : 76);
        width = ReadUInt32BigEndian(clip.AsSpan(size)) >> 16;
        height = ReadUInt32BigEndian(clip.AsSpan(size + 4)) >> 16;
        prepared = true;
    }

    public void Play() => endTime = Time.time + length;

    public void SetDirectAudioVolume(ushort trackIndex, float volume) { }

    // Preparation completes on the frame after Prepare().
    private void Update()
    {
        if (!prepared) return;
        prepared = false;
        prepareCompleted?.Invoke(this);
    }
}
