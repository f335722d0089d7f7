import time
import clr
clr.AddReference("PythonClasses")
import System
from MyApp import MyClass, MyConsoleClass

print("Python: MyConsoleClass returned", MyConsoleClass().PrintToConsole("hello from Python"), flush=True)
c = MyClass()
print("Python: MyClass returned", c.PrintToConsole("hello from Python"), flush=True)
got = []

def callback(number, text):
    print("Python: callback got", number, text, flush=True)
    got.append(number)

c.AskForCallback(System.Action[System.Int32, System.String](callback))
for _ in range(50):
    if got:
        break
    time.sleep(0.1)
print("Python: done" if got else "Python: no callback", flush=True)
