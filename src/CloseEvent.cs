// Raised by a popup or panel when the player closes it.
public delegate void CloseEvent();
