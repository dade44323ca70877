/*
 * Handlers of ButtonFlow: flowEvent receives a button's name, group and itself when it fires;
 * a pre-check handler that answers true stops the button.
 */
public delegate void ButtonFlowEvent(string uiname, int groupIndex, ButtonFlow ui);

public delegate bool ButtonFlowPreCheckEvent(string name, ButtonFlow button);
