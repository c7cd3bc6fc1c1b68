/// <summary>
/// Answer of a prompt: mode is the prompt's code, button is 1 for confirm and 0 for cancel.
/// </summary>
public delegate void ButtonCallback(int mode, int button);
